/*
 * Reads scenario text line by line into a title and a body marked by <title>…</title> and
 * <content>…</content>. A start tag counts only at the start of a line and an end tag only at its
 * end. The lines in between are appended without their line breaks, and text outside both tags is
 * ignored. Example: the lines "<content>a" and "b</content>" give Content "ab".
 */
using System.IO;

public class ScenarioParser
{
    public string Title { get; private set; }
    public string Content { get; private set; }

    private enum Mode
    {
        None = 0,
        Title,
        Content,
    };

    private Mode mode;

    private const string TAG_TITLE_START = "<title>";
    private const string TAG_TITLE_END = "</title>";

    private const string TAG_CONTENT_START = "<content>";
    private const string TAG_CONTENT_END = "</content>";

    /// <summary>
    /// Initializes a new instance of the <see cref="ScenarioParser"/> class.
    /// </summary>
    /// <param name="text">Text.</param>
    public ScenarioParser(string text)
    {
        Title = string.Empty;
        Content = string.Empty;

        var reader = new StringReader(text);

        for (;;) {
            var line = reader.ReadLine();
            if (line == null)
                break;

            bool isModeEnd = false;

            if (line.StartsWith(TAG_TITLE_START)) {
                mode = Mode.Title;
                line = line.Replace(TAG_TITLE_START, string.Empty);
            }

            if (line.EndsWith(TAG_TITLE_END)) {
                isModeEnd = true;
                line = line.Replace(TAG_TITLE_END, string.Empty);
            }

            if (line.StartsWith(TAG_CONTENT_START)) {
                mode = Mode.Content;
                line = line.Replace(TAG_CONTENT_START, string.Empty);
            }

            if (line.EndsWith(TAG_CONTENT_END)) {
                isModeEnd = true;
                line = line.Replace(TAG_CONTENT_END, string.Empty);
            }

            switch (mode) {
            case Mode.Title:
                Title += line;
                break;

            case Mode.Content:
                Content += line;
                break;
            }

            // Mode is reset only after the line is appended, so text before a closing tag still
            // counts: "<title>Hi</title>" gives Title "Hi".
            if (isModeEnd) {
                mode = Mode.None;
            }
        }
    }
}
