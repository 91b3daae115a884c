/*
 * Cell view model for a sponsor row. It holds title, booth and image text that raise change
 * notifications, and the constructor marks the cell as the sponsor type.
 */
using System;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class SponsorCellViewModel : BaseDynamicListViewCellViewModel
    {
        string title;
        string booth;
        string image;

        public SponsorCellViewModel(ViewModelCommonServices services) : base(services)
        {
            CellType = CellTypes.Sponsor;
        }

        public string Title
        {
            get { return title; }
            set { Set(() => Title, ref title, value); }
        }

        public string Booth
        {
            get { return booth; }
            set { Set(() => Booth, ref booth, value); }
        }

        public string Image
        {
            get { return image; }
            set { Set(() => Image, ref image, value); }
        }

        /// <summary>
        /// A plain auto-property, so a change made after binding raises no notification.
        /// </summary>
        public Guid SponsorId { get; set; }

        public void Init(Company sponsor) { 

        }
    }
}
