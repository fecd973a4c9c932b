// The player's jobs, run through the example host's scenes on small MP4 files that the tests write.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HostTests {
	/// <summary>
	/// Arguments for the streaming tests: the id list has empty entries between and after the ids,
	/// the names are in the ids' order, and ID2 is the chosen video.
	/// </summary>
	static readonly string[] Streams = { "type=streaming", "list=ID1||ID2|ID3|", "listNames=Name one|Name two|Name three", "video=ID2", "name=Name two" };

	/// <summary>
	/// Writes each video into a new folder as an MP4 file whose movie header carries its duration.
	/// </summary>
	static string Folder(params (string name, int ms)[] videos) {
		// Each call gets a new folder under the temp path, so no two tests share files; the
		// trailing slash is needed because the resolver and the local loader append a file name
		// straight to it.
		string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";
		Directory.CreateDirectory(dir);
		foreach ((string name, int ms) in videos) {
			List<byte> bytes = new List<byte>();
			// Writes the low 32 bits most significant byte first, which is the order
			// MediaPlayerCtrl.BigEndian reads back.
			void Word(long value) { bytes.AddRange(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }); }
			void Box(int size, string type) { Word(size); bytes.AddRange(Encoding.ASCII.GetBytes(type)); }
			// The 16-byte ftyp box, an 8-byte header and 8 zero bytes, is skipped by ReadDuration
			// through its size.
			Box(16, "ftyp");
			bytes.AddRange(new byte[8]);
			// moov's size of 36 is its 8-byte header plus the 28-byte mvhd; ReadDuration steps
			// into moov instead of jumping over it.
			Box(36, "moov");
			Box(28, "mvhd");
			// Version 0 with zero flags, then zero creation and modification times (the 11 bytes
			// skipped after the version byte), timescale 600 and the duration in 1/600 s; for
			// example, 125000 ms is written as 75000 and read back as 75000 * 1000 / 600 = 125000.
			Word(0); Word(0); Word(0); Word(600); Word(ms * 600L / 1000);
			File.WriteAllBytes(dir + name, bytes.ToArray());
		}
		return dir;
	}

	static void StartStreams() {
		// Set before Start because the resolver reads STREAM_DIR each time it builds a URL.
		Environment.SetEnvironmentVariable("STREAM_DIR", Folder(("ID1.mp4", 3000), ("ID2.mp4", 125000), ("ID3.mp4", 200000)));
		Host.Start(Streams);
	}

	[Fact]
	public void SceneZeroLoadsTheStreamingSceneOnlyForStreaming() {
		// A type of "streaming" leads scene 0 to scene 2; the empty type in the second start leads
		// it to scene 1.
		Host.Start(new[] { "type=streaming", "list=", "listNames=" });
		Assert.StartsWith("scene=2 ", Host.Run(""));
		Host.Start(new[] { "type=", "path=" });
		Assert.StartsWith("scene=1 ", Host.Run(""));
	}

	[Fact]
	public void FpsLabelFollowsTheFrameRate() {
		Host.Start(new[] { "type=local", "path=" });
		// "wait 2 30" runs Math.Round(2 * 30) = 60 frames of 1/30 s; the pattern allows one either
		// side of 30.
		Assert.Matches("fps=(29|30|31)fps", Host.Run("wait 2 30"));
	}

	[Fact]
	public void ViewportCameraTakesTheRectOfItsAnchors() {
		Host.Start(new[] { "type=local", "path=" });
		// The anchors at x ±4.4444, y ±2.5 and depth 10 project through the main camera (half
		// width 5 * 1920 / 1080 = 8.8889) to pixels 480 to 1440 by 270 to 810, a quarter of the
		// screen in from each side.
		Assert.Contains("viewport=(x:0.25, y:0.25, width:0.50, height:0.50) size 0.5", Host.Run(""));
	}

	[Fact]
	public void SaveStoresTheValueInThePreferences() {
		Host.Start(new[] { "type=local", "path=" });
		Assert.EndsWith(" | saved=Beta_two.mp4", Host.Run("save name Beta_two.mp4"));
	}

	[Fact]
	public void LocalPlayerPlaysStepsSeeksAndPausesAtTheEnd() {
		string dir = Folder(("Alpha_one.mp4", 200000), ("Beta_two.mp4", 125000));
		Host.Start(new[] { "type=local", "path=" + dir, "name=Alpha_one.mp4" });
		string status = Host.Run("wait 1");
		Assert.Contains("state=PLAYING | file=file:///" + dir + "Alpha_one.mp4 |", status);
		Assert.Contains("title=Alpha one /Alpha one  |", status);
		Assert.Contains("duration=3:20/3:20", status);
		Assert.Contains("time=0:50/0:50", Host.Run("seekfix 0.25"));
		Assert.Contains("time=2:05/2:05", Host.Run("seek 125000"));
		Assert.Contains("volume=0", Host.Run("audio"));
		// Two files: one of next, next and prev wraps around, whichever order the folder lists them in.
		status = Host.Run("next");
		Assert.Contains("state=PLAYING | file=file:///" + dir + "Beta_two.mp4 | volume=1 | title=Beta two /Beta two  | time=0:00/0:00 | duration=2:05/2:05", status);
		Assert.Contains("audio=mSpriteAudioOn/", status);
		Assert.Contains("title=Alpha one ", Host.Run("next"));
		Assert.Contains("title=Beta two ", Host.Run("prev"));
		Assert.Contains("state=PAUSED", Host.Run("play"));
		Assert.Contains("play=mSpritePlay/play - Copia", Host.Run("play"));
		// "wait 130 10" runs 1300 frames of 0.1 s, 130 s in all, more than the second file's 125
		// s, so the player reaches END.
		Assert.Contains("play=mSpriteStop/stop - Copia", Host.Run("wait 130 10"));
	}

	[Fact]
	public void LocalPlayerPlaysNothingForANameOrFolderThatIsNotThere() {
		string dir = Folder(("Alpha_one.mp4", 200000));
		Host.Start(new[] { "type=local", "path=" + dir, "name=Gamma.mp4" });
		// NOT_READY rather than ERROR shows that the player was never given a file to load.
		Assert.Contains("state=NOT_READY", Host.Run("wait 1"));
		Host.Start(new[] { "type=local", "path=" + dir + "missing/", "name=Alpha_one.mp4" });
		Assert.Contains("state=NOT_READY", Host.Run("wait 1"));
	}

	[Fact]
	public void StreamingPlayerPlaysTheChosenStreamWithNextAndPrevDisabled() {
		StartStreams();
		string status = Host.Run("wait 2");
		Assert.Contains("state=PLAYING | file=file:///", status);
		Assert.Contains("ID2.mp4 | volume=1 | title=Name two/Name two | time=0:01/0:01 | duration=2:05/2:05", status);
		Assert.Contains("buffer=100/1 | next=False/Disabled | prev=False/Disabled", status);
		// Run skips next and prev while the button is not interactable, so ID2 stays loaded.
		Assert.Contains("ID2.mp4", Host.Run("next"));
		Assert.Contains("ID2.mp4", Host.Run("prev"));
		Assert.Contains("state=PAUSED", Host.Run("play"));
		Assert.Contains("state=PLAYING", Host.Run("play"));
		Assert.Contains("audio=mSpriteAudioOff/audioOff - Copia", Host.Run("audio"));
		// The fixed slider is the position as a fraction of the duration: 60000 / 125000 = 0.48.
		Assert.Contains("time=1:00/1:00 | duration=2:05/2:05 | slider=60000 of 125000 | sliderfix=0.48", Host.Run("seek 60000"));
		Assert.Contains("time=1:02/1:02", Host.Run("seekfix 0.5"));
		Assert.Contains("play=mSpriteStop/stop - Copia", Host.Run("wait 70 10"));
	}

	[Fact]
	public void NextVideoPlaysTheNextStreamAndShowsItsTitle() {
		StartStreams();
		Host.Run("wait 1");
		// Called directly, bypassing the interactable check in Run.
		Host.loader.NextVideo();
		string status = Host.Run("wait 1");
		Assert.Contains("ID3.mp4 | volume=1 | title=Name three/Name three", status);
		Assert.Contains("duration=3:20/3:20", status);
	}

	[Fact]
	public void StreamingPlaysNothingForAnUnknownIdAndShowsNoUnknownName() {
		Host.Start(new[] { "type=streaming", "list=ID1|ID2", "listNames=Name one|Name two", "video=ID9", "name=Name nine" });
		Assert.Contains("state=NOT_READY | file= | volume=1 | title=/ |", Host.Run("wait 1"));
	}

	[Fact]
	public void VrButtonTogglesVrModeAndATapBesideItReachesTheScreen() {
		Host.Start(new[] { "type=local", "path=" });
		Host.Run("");
		// Run turns y = 50 into 1080 - 50 = 1030 from the bottom, and GUI.Button turns it back
		// into 50 from the top.
		string status = Host.Run("tap 1800 50");
		Assert.Contains("vr=False button=VROFF settings=False marker=False", status);
		Assert.Contains("tap=False", status);
		Assert.Contains("hud=fixed", Host.Run(""));
		status = Host.Run("tap 1700 50");
		Assert.Contains("vr=False", status);
		Assert.Contains("tap=True", status);
		Assert.Contains("vr=True button=VRON settings=True marker=True", Host.Run("tap 1800 50"));
	}

	[Fact]
	public void GazeShowsTheHudAndSpherePlacesItFacingTheHead() {
		Host.Start(new[] { "type=local", "path=" });
		// Looking along z, the ray passes the gaze target at (0, -6, 8) at distance 6 from its
		// centre, beyond its radius of 1.
		Assert.Contains("hud=hidden", Host.Run("look 0 0 1"));
		// Direction (0, -0.6, 0.8) points at the target's centre, 10 away, and meets its surface
		// at 9.
		Assert.Contains("hud=gaze", Host.Run("look 0 -3 4"));
		Assert.Contains("hud=gaze at (0.00, -4.80, 6.40) facing (0.00, 0.60, -0.80)", Host.Run("sphere"));
		Assert.Contains("hud=hidden", Host.Run("look 0 0 1"));
	}

	[Fact]
	public void BackButtonEndsTheHostProcess() {
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
		foreach (string arg in new[] { typeof(Host).Assembly.Location, "type=local", "path=" }) start.ArgumentList.Add(arg);
		// The host runs as its own process, fed "back" on standard input, and its output is
		// searched for the line that Application.Quit prints.
		using (Process host = Process.Start(start)) {
			host.StandardInput.WriteLine("back");
			Assert.True(host.WaitForExit(20000));
			Assert.Contains("Application.Quit", host.StandardOutput.ReadToEnd());
		}
	}
}
