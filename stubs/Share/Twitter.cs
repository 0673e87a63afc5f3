// Stand-in for the share plug-in's Twitter poster (Twitter.Post). Nothing is posted: the text, URL
// and image path of the last post are kept, so a caller can read what would have been posted.
public static class Twitter {
  public static string LastText { get; private set; }
  public static string LastUrl { get; private set; }
  public static string LastImagePath { get; private set; }
  public static int PostCount { get; private set; }

  public static void Post(string text, string url, string imagePath) {
    LastText = text;
    LastUrl = url;
    LastImagePath = imagePath;
    PostCount++;
  }
}
