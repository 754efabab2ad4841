namespace GoogleVoice
{
    /// <summary>
    /// One of the account's own phones, e.g. "Home" or "Cell", that a call can be placed from.
    /// </summary>
    public class GoogleVoiceNumber
    {
        protected string name;
        protected string number;

        public GoogleVoiceNumber(string name, string number)
        {
            this.name = name;
            this.number = number;
        }

        public string Name { get { return name; } }

        public string Number { get { return number; } }
    }
}
