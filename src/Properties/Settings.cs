/*
 * Declares the user-scoped settings that persist between runs. Each property reads and writes the
 * ApplicationSettingsBase indexer under its own name. When no saved value exists, the default
 * string is converted to the property's type.
 */
using System.Configuration;

namespace MySPS.Properties
{
	/// <summary>
	/// The program's user settings: port, speed, port configuration, controller and predefinition
	/// file. Form1 loads them at start and saves them on closing.
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		/// <summary>
		/// 9600 matches Form2's speed default, which lies inside that control's range of 300 to
		/// 115200.
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("9600")]
		public int ComSpeed
		{
			// The key must match the property name; ApplicationSettingsBase throws
			// SettingsPropertyNotFoundException for a key that has no property.
			get { return ((int)(this["ComSpeed"])); }
			set { this["ComSpeed"] = value; }
		}

		/// <summary>
		/// COM1 is also the name the tests give the controller script's link in its folder.
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("COM1")]
		public string COMX
		{
			get { return ((string)(this["COMX"])); }
			set { this["COMX"] = value; }
		}

		/// <summary>
		/// The default 0 leaves every bit of the byte clear; in a DDR byte, Check_SPS_EA reads that
		/// as all inputs.
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public int DDRA
		{
			get { return ((int)(this["DDRA"])); }
			set { this["DDRA"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public int DDRB
		{
			get { return ((int)(this["DDRB"])); }
			set { this["DDRB"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public int DDRC
		{
			get { return ((int)(this["DDRC"])); }
			set { this["DDRC"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public int DDRD
		{
			get { return ((int)(this["DDRD"])); }
			set { this["DDRD"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public int PORTA
		{
			get { return ((int)(this["PORTA"])); }
			set { this["PORTA"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public int PORTB
		{
			get { return ((int)(this["PORTB"])); }
			set { this["PORTB"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public int PORTC
		{
			get { return ((int)(this["PORTC"])); }
			set { this["PORTC"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public int PORTD
		{
			get { return ((int)(this["PORTD"])); }
			set { this["PORTD"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public int INVERSA
		{
			get { return ((int)(this["INVERSA"])); }
			set { this["INVERSA"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public int INVERSB
		{
			get { return ((int)(this["INVERSB"])); }
			set { this["INVERSB"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public int INVERSC
		{
			get { return ((int)(this["INVERSC"])); }
			set { this["INVERSC"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public int INVERSD
		{
			get { return ((int)(this["INVERSD"])); }
			set { this["INVERSD"] = value; }
		}

		/// <summary>
		/// ATMega32 is the item Form_IOConfig selects at start; a saved name that is not in its
		/// list leaves that selection as it is.
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("ATMega32")]
		public string Controller
		{
			get { return ((string)(this["Controller"])); }
			set { this["Controller"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public int ADC_Config
		{
			get { return ((int)(this["ADC_Config"])); }
			set { this["ADC_Config"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string PreDefDatei
		{
			get { return ((string)(this["PreDefDatei"])); }
			set { this["PreDefDatei"] = value; }
		}
	}
}
