/*
 * Holds a level number; Program reads it from its second argument.
 */
namespace Assets.Code.Models {
  public struct LevelNumber {
    public readonly int value;
    public LevelNumber(int value) { this.value = value; }
  }
}
