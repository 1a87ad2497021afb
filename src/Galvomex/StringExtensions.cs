using System.Globalization;

namespace Galvomex
{
	public static class StringExtensions
	{
		/// <summary>
		/// The number the text starts with, e.g. 4.99 for "4.99 €" and 0 when it starts with none.
		/// Both '.' and ',' count as the decimal point.
		/// </summary>
		public static double ParseDoublePrefix(this string text)
		{
			int length = 0;
			bool point = false;
			while (length < text.Length && (char.IsDigit(text[length]) || (!point && (text[length] == '.' || text[length] == ',')) || (length == 0 && text[length] == '-')))
			{
				point |= text[length] == '.' || text[length] == ',';
				length++;
			}

			double value;
			double.TryParse(text.Substring(0, length).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
			return value;
		}
	}
}
