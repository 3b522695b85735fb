/*
 * A projectile that looks up its Rigidbody2D on every access and sets its rotation directly.
 */
using UnityEngine;

namespace Assets.Code {
  public class CarProjectile : MonoBehaviour {
    public Rigidbody2D body => GetComponent<Rigidbody2D>();

    public void changeImageRotation(Quaternion rotation) => transform.rotation = rotation;
  }
}
