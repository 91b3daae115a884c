/*
 * Message with a switch's new value, its cell view model and a completion callback.
 */
using System;

namespace SolriTra.Mobile
{
    public class SettingsToggledMessage
    {
        public bool Value { get; set; }
        public SettingsSwitchCellViewModel SettingsCellViewModel { get; set; }
        public Action CallBack { get; set; }

    }
}
