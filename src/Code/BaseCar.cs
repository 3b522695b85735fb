/*
 * Holds a car's sprite root and 2D body, and turns two input flags into a drive mode; backward
 * wins when both flags are set.
 */
using UnityEngine;

namespace Assets.Code {
  public enum DriveMode { IDLE, FORWARD, BACKWARD }

  public class BaseCar : MonoBehaviour {
    public GameObject carSprites;
    public Rigidbody2D body;

    public static DriveMode driveMode(bool forward, bool backward) =>
      backward ? DriveMode.BACKWARD : forward ? DriveMode.FORWARD : DriveMode.IDLE;
  }
}
