namespace BraraFen.Connect
{
    /// <summary>
    /// Speech for the main view; nothing is spoken yet.
    /// </summary>
    public class TextToSpeech { }
}
