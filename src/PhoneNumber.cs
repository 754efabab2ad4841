namespace GoogleVoice
{
    /// <summary>
    /// A phone number as text; a null or empty number has empty Stripped and Formatted values.
    /// </summary>
    public class PhoneNumber
    {
        protected string number;

        public PhoneNumber(string number)
        {
            this.number = number;
        }

        public string Stripped { get { return Utils.stripNonNumbers(number); } }

        public string Formatted { get { return Utils.formatPhoneNumber(number); } }

        public override string ToString()
        {
            return Formatted;
        }
    }
}
