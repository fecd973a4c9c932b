// Stand-in for the video-texture plug-in's player, written from its callers in the loaders: it
// opens the MP4 file that a "file:///" URL names, reads its duration from the movie header and
// plays it frame by frame, without decoding or drawing a picture.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour {
	public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, ERROR }

	public string m_strFileName;
	public Action OnEnd;
	public float volume = 1f;

	string loadedFileName;
	MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
	int duration;
	float position;
	bool playWhenReady;

	/// <summary>
	/// Opens the file and leaves the player READY at its start, or in ERROR if it can't be read.
	/// </summary>
	public void Load(string url) {
		m_strFileName = url;
		loadedFileName = url;
		position = 0f;
		string path = url.StartsWith("file:///") ? url.Substring("file:///".Length) : url;
		try {
			duration = ReadDuration(path);
			state = MEDIAPLAYER_STATE.READY;
		} catch (IOException e) {
			Debug.Log(e.Message);
			state = MEDIAPLAYER_STATE.ERROR;
		}
	}

	public void Play() {
		if (state == MEDIAPLAYER_STATE.NOT_READY || state == MEDIAPLAYER_STATE.ERROR) return;
		if (state == MEDIAPLAYER_STATE.END) position = 0f;
		state = MEDIAPLAYER_STATE.PLAYING;
	}

	public void Pause() {
		if (state == MEDIAPLAYER_STATE.PLAYING) state = MEDIAPLAYER_STATE.PAUSED;
	}

	public void SeekTo(int ms) {
		position = Math.Clamp(ms, 0, duration);
		if (state == MEDIAPLAYER_STATE.END) state = MEDIAPLAYER_STATE.PAUSED;
	}

	public void SetVolume(float volume) { this.volume = volume; }

	public int GetDuration() { return duration; }

	public int GetSeekPosition() { return (int)position; }

	/// <summary>
	/// A file on this machine is buffered whole once it is open.
	/// </summary>
	public int GetCurrentSeekPercent() { return state == MEDIAPLAYER_STATE.NOT_READY || state == MEDIAPLAYER_STATE.ERROR ? 0 : 100; }

	public MEDIAPLAYER_STATE GetCurrentState() { return state; }

	void Update() {
		// A new m_strFileName set without Load is loaded here, READY for this frame, and plays at the next.
		if (m_strFileName != loadedFileName) {
			Load(m_strFileName);
			playWhenReady = true;
			return;
		}
		if (playWhenReady) {
			playWhenReady = false;
			Play();
		}
		if (state != MEDIAPLAYER_STATE.PLAYING) return;
		position += Time.deltaTime * 1000f;
		if (position >= duration) {
			position = duration;
			state = MEDIAPLAYER_STATE.END;
			if (OnEnd != null) OnEnd();
		}
	}

	/// <summary>
	/// Duration in ms from the movie header: the mvhd box inside moov, duration over timescale.
	/// </summary>
	static int ReadDuration(string path) {
		using (BinaryReader reader = new BinaryReader(File.OpenRead(path))) {
			while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length) {
				long start = reader.BaseStream.Position;
				long size = BigEndian(reader, 4);
				string type = Encoding.ASCII.GetString(reader.ReadBytes(4));
				if (size == 1) size = BigEndian(reader, 8);
				if (type == "moov") continue;
				if (type == "mvhd") {
					int version = reader.ReadByte();
					reader.ReadBytes(version == 1 ? 19 : 11);
					long timescale = BigEndian(reader, 4);
					long length = BigEndian(reader, version == 1 ? 8 : 4);
					return (int)(length * 1000 / timescale);
				}
				if (size == 0) break;
				reader.BaseStream.Position = start + size;
			}
		}
		throw new IOException(path + " has no movie header");
	}

	static long BigEndian(BinaryReader reader, int count) {
		long value = 0;
		foreach (byte b in reader.ReadBytes(count)) value = value << 8 | b;
		return value;
	}
}
