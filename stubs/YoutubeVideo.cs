// Stand-in for the stream resolver, which needs the video site's servers: it turns an id into the
// URL of that video on this machine, in the folder that the STREAM_DIR setting names.
using System;

public class YoutubeVideo {
	public static readonly YoutubeVideo Instance = new YoutubeVideo();

	/// <summary>
	/// "file:///" + STREAM_DIR + id + ".mp4"; the quality is taken as asked.
	/// </summary>
	public string RequestVideo(string id, int quality) {
		return "file:///" + Environment.GetEnvironmentVariable("STREAM_DIR") + id + ".mp4";
	}
}
