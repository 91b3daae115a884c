/*
 * Lets markup fill separate item lists for iOS, Android and Windows Phone, while this collection
 * exposes only the running platform's items. The first change to the matching list copies its
 * contents in and detaches the startup handler from all three lists. From then on, changes to that
 * list are mirrored here and the other two lists are ignored.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class OnPlatformList<T> : ObservableCollection<T> {
        private ObservableCollection<T> realData;

        public OnPlatformList()
        {
            iOS = new ObservableCollection<T>();
            Android = new ObservableCollection<T>();
            WinPhone = new ObservableCollection<T>();

            iOS.CollectionChanged += OnInitialize;
            Android.CollectionChanged += OnInitialize;
            WinPhone.CollectionChanged += OnInitialize;
        }

        public ObservableCollection<T> iOS {
            get;
            private set;
        }

        public ObservableCollection<T> Android
        {
            get;
            private set;
        }
        public ObservableCollection<T> WinPhone
        {
            get;
            private set;
        }

        /// <summary>
        /// If the changed list is not the current platform's, nothing happens and the handler stays
        /// attached; if no list matches the platform, this collection stays empty.
        /// </summary>
        void OnInitialize(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool setup = false;

            if (Device.OS == TargetPlatform.iOS && sender == iOS) {
                Setup(iOS);
                setup = true;
            } else if (Device.OS == TargetPlatform.Android && sender == Android) {
                Setup(Android);
                setup = true;
            } else if (Device.OS == TargetPlatform.WinPhone && sender == WinPhone) {
                Setup(WinPhone);
                setup = true;
            }

            if (setup) {
                iOS.CollectionChanged -= OnInitialize;
                Android.CollectionChanged -= OnInitialize;
                WinPhone.CollectionChanged -= OnInitialize;
            }
        }

        void Setup(ObservableCollection<T> data) {
            realData = data;
    
            //Fill initial data
            foreach (var item in data) {
                Add (item);
            }
    
            //Weave changes back to original
            data.CollectionChanged += (sender, e) => {
                switch (e.Action) {
                    case NotifyCollectionChangedAction.Add: {
                        foreach (var item in e.NewItems.Cast<T>()) {
                            Add(item);
                        }
                            
                        break;
                    }
                    case NotifyCollectionChangedAction.Remove: {
                        foreach (var item in e.OldItems.Cast<T>()) {
                            // Removes the first equal item, so the counts of duplicates stay in
                            // step even if their positions differ.
                            Remove(item);
                        }
                   
                        break;
                    }
                    default: {
                        // Replace, Move and Reset are handled by rebuilding from the source list,
                        // which also restores its order.
                        Clear();
                        foreach (var item in realData) {
                            Add(item);
                        }
                        break;
                    }
                }
            };
        }
    }
}
