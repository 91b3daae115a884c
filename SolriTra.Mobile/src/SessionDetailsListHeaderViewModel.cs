using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Views;
using SolriTra.Mobile.Framework;
using Punchclock;
using Albevo.Mobile.Domain.State;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Header above a session details list; hidden headers carry an empty title.
    /// </summary>
    public class SessionDetailsListHeaderViewModel : ViewModelBase
	{
		public SessionDetailsListHeaderViewModel(string title, bool isVisible)
		{
            IsVisible = isVisible;
            // title is upper-cased only when visible, so a null title throws only if visible.
            Title = IsVisible ? title.ToUpper() : string.Empty;
		}

        private bool isVisible;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
        public bool IsVisible
        {
            get { return isVisible; }
            set { base.Set(() => IsVisible, ref isVisible, value); }
        }

        private string title;
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title 
        {
            get { return this.title; }
            set { this.Set(() => Title, ref this.title, value); }
        }

	}
}
