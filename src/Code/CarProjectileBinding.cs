/*
 * Settings for a car's gun, set in the inspector: where shots spawn, the prefab, particles, an
 * optional sound, an event to raise, and the counts, rates, cooldown and forces.
 */
using Code.events;
using com.beltelor.LORVARELGame.Components.Audio;
using com.beltelor.LORVARELGame.unity_serialization;
using UnityEngine;

namespace Assets.Code {
  public class CarProjectileBinding : MonoBehaviour {
    public Transform shotPosition;
    public CarProjectile projectilePrefab;
    public ParticleSystem particles;
    public UnityOption<SoundEffect> shootingSound;
    public CodeEvent onShootCodeEvent;
    public int projectileCount;
    public float projectileShootingRate, fireCooldown, fireForce, pushBackForce;
    public bool inheritCarVelocity;
  }
}
