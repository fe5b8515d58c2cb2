using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace LocalBay.Properties
{
	[CompilerGenerated, GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());

		public static Settings Default
		{
			get
			{
				return Settings.defaultInstance;
			}
		}

		[UserScopedSetting, DefaultSettingValue("GB"), DebuggerNonUserCode]
		public string GlobalID
		{
			get
			{
				return (string)this["GlobalID"];
			}
			set
			{
				this["GlobalID"] = (string)value;
			}
		}

		[UserScopedSetting, DefaultSettingValue("0"), DebuggerNonUserCode]
		public int SiteID
		{
			get
			{
				return (int)this["SiteID"];
			}
			set
			{
				this["SiteID"] = (int)value;
			}
		}

		[UserScopedSetting, DefaultSettingValue(""), DebuggerNonUserCode]
		public string PostCode
		{
			get
			{
				return (string)this["PostCode"];
			}
			set
			{
				this["PostCode"] = (string)value;
			}
		}

		[UserScopedSetting, DefaultSettingValue("False"), DebuggerNonUserCode]
		public bool CategorySearch
		{
			get
			{
				return (bool)this["CategorySearch"];
			}
			set
			{
				this["CategorySearch"] = (bool)value;
			}
		}

		[DefaultSettingValue("StartTimeNewest"), UserScopedSetting, DebuggerNonUserCode]
		public string SortOrder
		{
			get
			{
				return (string)this["SortOrder"];
			}
			set
			{
				this["SortOrder"] = (string)value;
			}
		}

		[UserScopedSetting, DefaultSettingValue("Auction"), DebuggerNonUserCode]
		public string ListingType
		{
			get
			{
				return (string)this["ListingType"];
			}
			set
			{
				this["ListingType"] = (string)value;
			}
		}

		[DefaultSettingValue("False"), DebuggerNonUserCode, UserScopedSetting]
		public bool DescriptionSearch
		{
			get
			{
				return (bool)this["DescriptionSearch"];
			}
			set
			{
				this["DescriptionSearch"] = (bool)value;
			}
		}

		[ApplicationScopedSetting, DefaultSettingValue("http://svcs.ebay.com/services/search/FindingService/v1?"), DebuggerNonUserCode]
		public string ServiceURL
		{
			get
			{
				return (string)this["ServiceURL"];
			}
		}
	}
}
