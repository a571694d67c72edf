// Stand-in of the lyrics web service that MainPage asks, for running here: its two calls, answered
// from lyrics.xml, a small data file of original text.
using System.Xml.Linq;

XNamespace ns = "http://api.chartlyrics.com/";
var lyrics = XElement.Load(Path.Combine(AppContext.BaseDirectory, "lyrics.xml")).Elements("Lyric").ToList();
var app = WebApplication.Create(args);

app.MapGet("/apiv1.asmx/SearchLyric", (string artist, string song) => Xml(new XElement(ns + "ArrayOfSearchLyricResult",
	lyrics.Where(l => Holds(l, "Artist", artist) && Holds(l, "Song", song)).Select(l => new XElement(ns + "SearchLyricResult",
		new XElement(ns + "LyricId", (string)l.Attribute("Id")), new XElement(ns + "LyricChecksum", (string)l.Attribute("Checksum")),
		new XElement(ns + "Artist", (string)l.Attribute("Artist")), new XElement(ns + "Song", (string)l.Attribute("Song")))))));

app.MapGet("/apiv1.asmx/GetLyric", (string lyricId, string lyricCheckSum) =>
{
	var lyric = lyrics.FirstOrDefault(l => (string)l.Attribute("Id") == lyricId && (string)l.Attribute("Checksum") == lyricCheckSum);
	return lyric == null ? Results.NotFound() : Xml(new XElement(ns + "GetLyricResult", new XElement(ns + "LyricId", lyricId),
		new XElement(ns + "LyricArtist", (string)lyric.Attribute("Artist")), new XElement(ns + "LyricSong", (string)lyric.Attribute("Song")), new XElement(ns + "Lyric", lyric.Value)));
});

app.Run();

static IResult Xml(XElement element) => Results.Content(element.ToString(), "text/xml");

static bool Holds(XElement lyric, string name, string value) => ((string)lyric.Attribute(name)).Contains(value ?? "", StringComparison.OrdinalIgnoreCase);
