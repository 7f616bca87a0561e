namespace BraraFen
{
    /// <summary>
    /// An exception raised through the core's exception event, as stored in the plug-in database.
    /// </summary>
    public class ExceptionLog
    {
        public int Id { get; set; }
        public string Sender { get; set; }
        public string Message { get; set; }
        public string Type { get; set; }
    }
}
