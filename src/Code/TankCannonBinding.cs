/*
 * Inspector references and rotation limits for a tank's cannon and its target graphic.
 */
using UnityEngine;

namespace Assets.Code {
  public class TankCannonBinding : MonoBehaviour {
    public Transform cannon;
    public GameObject cannonTargetGraphics;
    public float minRotateBy, maxRotateBy;
  }
}
