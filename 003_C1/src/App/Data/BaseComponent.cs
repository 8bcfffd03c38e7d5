using System.ComponentModel;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using C1.Util;
using C1.Util.Localization;
using System.Windows.Forms;

namespace App.Data
{
    /// <summary>
    /// Base class for our components that supports About Box in designer.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class BaseComponent : Component
    {
#region Author methods + properties
		/// <summary>
		/// Hidden from IntelliSense and the editor; the designer can still call it to show the
		/// About Box for this component.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void ShowAboutBox()
		{
			C1.Win.ProviderInfo.ShowAboutBox(this);
		}
		#endregion
    }
}
