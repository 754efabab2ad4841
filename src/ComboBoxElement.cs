/*
 * Holds one combo box item: the dialer's From list shows Display and reads Value.
 */
namespace GoogleVoice
{
	public class ComboBoxElement
	{
		private string display;
		private string _value;
		
		public ComboBoxElement()
		{
		}
		
		public string Display
		{
			get { return display; }
			set { display = value; }
		}
		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}
}
