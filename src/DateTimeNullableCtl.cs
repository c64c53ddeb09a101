using System;
using System.Globalization;
using System.Windows.Forms;

namespace DalsaLix
{
	/// <summary>
	/// A date picker whose Text is the date as dd.MM.yyyy, or "" when no date is set.
	/// </summary>
	public class DateTimeNullableCtl : DateTimePicker
	{
		public DateTimeNullableCtl()
		{
			Format = DateTimePickerFormat.Custom;
			CustomFormat = "dd.MM.yyyy";
			ShowCheckBox = true;
		}

		public override string Text
		{
			get
			{
				return Checked ? Value.ToString("dd.MM.yyyy") : "";
			}
			set
			{
				DateTime date;
				Checked = DateTime.TryParseExact(value, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
				if (Checked) { Value = date; }
			}
		}
	}
}
