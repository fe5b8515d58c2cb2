using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace LocalBay.Properties
{
	[CompilerGenerated, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(LocalBay.Properties.Resources.resourceMan, null))
				{
					ResourceManager resourceManager = new ResourceManager("LocalBay.Properties.Resources", typeof(LocalBay.Properties.Resources).Assembly);
					LocalBay.Properties.Resources.resourceMan = resourceManager;
				}
				return LocalBay.Properties.Resources.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return LocalBay.Properties.Resources.resourceCulture;
			}
			set
			{
				LocalBay.Properties.Resources.resourceCulture = value;
			}
		}

		internal static Bitmap __icon
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("!-icon", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap _in
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("in", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap at
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("at", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap au
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("au", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap BD14981_
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("BD14981_", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap BD14982_
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("BD14982_", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap Bullet
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("Bullet", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap ch
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("ch", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap de
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("de", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap ebaylogo
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("ebaylogo", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap enca
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("enca", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap es
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("es", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap fr
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("fr", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap frbe
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("frbe", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap frca
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("frca", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap gb
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("gb", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap hk
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("hk", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap ie
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("ie", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap it
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("it", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap logo_rnoebay_intro
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("logo_rnoebay_intro", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap motor
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("motor", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap my
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("my", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap nl
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("nl", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap nlbe
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("nlbe", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap ph
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("ph", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap pl
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("pl", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap se
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("se", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap sg
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("sg", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap tick
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("tick", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap us
		{
			get
			{
				object obj = LocalBay.Properties.Resources.ResourceManager.GetObject("us", LocalBay.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal Resources()
		{
		}
	}
}
