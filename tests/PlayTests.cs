/*
 * Runs the built game as a child process with a UI mode and flags, writes newline-separated
 * commands to its standard input, and checks the lines it prints. Each handled command prints one
 * state line. Anything that command causes to print, such as sounds, events or the back button's
 * messages, comes before that line, so tests pick lines by position or search all of them. Closing
 * the input ends the game's read loop, which lets the output be read to the end.
 */
using System;
using System.Diagnostics;
using Xunit;

public class PlayTests {
  // Runs the game; it prints a line of state after each command.
  static string[] play(string args, string commands) {
    var game = Process.Start(new ProcessStartInfo("dotnet", $"{AppContext.BaseDirectory}Game.dll {args}") {
      RedirectStandardInput = true, RedirectStandardOutput = true
    });
    game.StandardInput.Write(commands + "\n");
    game.StandardInput.Close();
    // Splitting on newline with empty entries removed drops the trailing empty piece.
    return game.StandardOutput.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries);
  }

  [Fact]
  public void GoBackAndTiltMakeTheCarInput() {
    var lines = play("standard", "down go\nhold b\nframes 1\ndown right");
    Assert.StartsWith("input FORWARD 0 |", lines[0]);
    Assert.StartsWith("input BACKWARD -1 |", lines[4]);
  }

  [Fact]
  public void BackButtonIsShownAndFiresItsEvents() {
    var lines = play("standard", "down back\nup back");
    Assert.Equal(new[] {"[back] pressed", "[back] released"}, new[] {lines[0], lines[2]});
    Assert.Contains("back shown", lines[1]);
  }

  [Fact]
  public void TankFiresItsProjectilesAfterTheCooldownAndRefusesDuringIt() {
    var lines = play("tank", "key up\nframes 1\nkey none\ndown fire\nframes 9\nframes 9");
    Assert.Equal(new[] {"[sound] cannon", "[event] shoot", "[particles] particles(Clone)"}, lines[1..4]);
    Assert.Single(lines, l => l.StartsWith("[event] shoot"));
    // The last two lines are the states after the two frames 9 commands: two shots after 9 frames,
    // three after 18, with the fire fill at 0.30.
    Assert.EndsWith("shots (18.00, 0.00) (16.00, 0.00)", lines[^2]);
    Assert.EndsWith("fire 0.30 | cannon 0.00 | shots (18.00, 0.00) (16.00, 0.00) (14.00, 0.00)", lines[^1]);
  }

  [Fact]
  public void ShotIsSilentWhenSoundsAreOff() => Assert.Equal("[event] shoot", play("tank", "sound off\nframes 1\ndown fire")[2]);

  [Fact]
  public void LeftTurnsTheCannonNotTheCarAndShotsFollowIt() {
    var last = play("cannon", "hold left\nframes 16\ndown fire")[^1];
    Assert.StartsWith("input IDLE 0 |", last);
    Assert.EndsWith("cannon 10.00 | shots (17.73, 3.13)", last);
  }

  /// <summary>
  /// The default command frames 0 runs no frame but prints one state line, so the arguments alone
  /// can be checked.
  /// </summary>
  [Theory]
  [InlineData("standard paused", "gui 75 | tilt colour #FF8000FF")]
  [InlineData("standard", "gui 75 |", "banner on")]
  [InlineData("standard paused", "gui 0 |", "banner on\nbanner off")]
  [InlineData("standard", "health shown 0.33", "hp 1")]
  [InlineData("standard noback", "input FORWARD -1 |", "down go\ndown right")]
  [InlineData("standard nohp", "health hidden")]
  [InlineData("standard nohealthbar", "[error] Initializing StandardPlayUI(ui) with healthBar, but it is not defined!")]
  [InlineData("standard", "go hidden | tilt zones hidden", "controls off")]
  [InlineData("tank noprojectile", "[error] Component 'CarProjectileBinding' not found.")]
  [InlineData("cannon", "cannon -10.00", "down cannonRight\nframes 60")]
  [InlineData("trains 2", "speedometer 0.50 | tutorial Tap to drive at full speed!", "velocity 20 0\nframes 1")]
  [InlineData("trains 3", "tutorial hidden")]
  public void StateShowsTheOutcome(string args, string expected, string commands = "frames 0") =>
    Assert.Contains(play(args, commands), line => line.Contains(expected));

  [Theory]
  [InlineData("tank", "key up", "fire 0.00")]
  [InlineData("cannon", "hold left", "cannon 0.00")]
  [InlineData("trains", "velocity 20 0", "speedometer 0.00")]
  public void DisposeUnsubscribesTheFrameHandler(string kind, string command, string unchanged) {
    var lines = play(kind, $"dispose\n{command}\nframes 30");
    // Main turns debug logging on, so Dispose's debug line comes first.
    Assert.StartsWith("[debug] Unsubscribing from handlers: Assets.Code.Screens.PlayUI.", lines[0]);
    Assert.Contains(unchanged, lines[^1]);
  }

  [Fact]
  public void PaintTurnsToTheTweenColour() {
    // After 15 frames both materials share an in-between colour, and after 60 frames in all they
    // are red.
    var lines = play("standard", "frames 15\nframes 45");
    Assert.EndsWith("paint #4000BFFF #4000BFFF", lines[0]);
    Assert.EndsWith("paint #FF0000FF #FF0000FF", lines[1]);
  }
}
