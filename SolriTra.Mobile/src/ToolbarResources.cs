/*
 * Holds toolbar settings that differ by platform.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public static class ToolbarResources
    {
        /// <summary>
        /// Device.OnPlatform takes the iOS, Android and then Windows Phone values, so the order is
        /// Secondary on iOS and Android and Primary on Windows Phone.
        /// </summary>
        public static readonly ToolbarItemOrder ConditionalToolBarItemOrder =
            Device.OnPlatform(ToolbarItemOrder.Secondary, ToolbarItemOrder.Secondary, ToolbarItemOrder.Primary);

        public static void ConfigureToolbarItemsForIOS7(IList<ToolbarItem> toolbarItems)
        {
            try
            {
            }
            catch (Exception)
            {
            }
        }
    }
}
