/*
 * Flattens titled sections, each backed by its own adapter, into a single ListView row sequence.
 * Each section contributes one header row followed by its adapter's rows. Position lookups walk
 * the sections in order and subtract each section's size until the position falls inside one. View
 * types put the header at 0 and shift each section's types past those of the sections before it,
 * so ViewTypeCount covers every value that GetItemViewType returns for a real row.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace Albevo.Mobile.Droid
{
    /// <summary>
    /// Sectioned custom adapter to simplify adding sections to a ListView
    /// </summary>
    public class SectionedBaseAdapter : BaseAdapter<ListSection>
    {
        private const int TYPE_SECTION_HEADER = 0;
        private bool hasColor;
        private Color sectionColor;
        private LayoutInflater inflater;
        /// <summary>
        /// The Sections property hands out this list itself, so a caller that changes it changes
        /// the rows every lookup walks.
        /// </summary>
        private List<ListSection> sections;

        public SectionedBaseAdapter (Context context)
        {
            this.hasColor = false;
            this.inflater = LayoutInflater.From (context);
            this.sections = new List<ListSection> ();		
        }

        public SectionedBaseAdapter (Context context, Color sectionColor)
        {
            this.hasColor = true;
            this.sectionColor = sectionColor;
            this.inflater = LayoutInflater.From (context);
            this.sections = new List<ListSection> ();		
        }

        public List<ListSection> Sections {
            get {
                return this.sections;
            }
            set {
                this.sections = value;
            }
        }


        // ListAdapter methods

        public override int Count {
            get {
                int total = 0;
                foreach (ListSection section in this.sections) {
                    // For example, sections holding 3 and 0 items give 4 + 1 = 5 rows; an empty
                    // section still shows its header.
                    total += section.Adapter.Count + 1; // Add the size of the section + 1 for the title
                }
                return total;
            }
        }

        public override int ViewTypeCount {
            get {
                int total = 1; // Count the single section header type

                // Count the ViewTypeCount for all other sections
                foreach (ListSection section in this.sections) {
                    // For example, sections with 1 and 2 view types give 1 + 1 + 2 = 4.
                    total += section.Adapter.ViewTypeCount;
                }

                return total;
            }
        }



        /// <summary>
        /// Takes a section index, not a list row position.
        /// </summary>
        public override ListSection this[int index] {
            get {
                return sections [index];
            }
        }

        public override bool AreAllItemsEnabled ()
        {
            return false;
        }

        public override int GetItemViewType (int position)
        {
            // For example, with section A of 2 items, position 3 fails 3 < 3 and becomes 0 with an
            // offset of 1 + A's type count. In section B, 0 is B's header, so it returns 0.
            int typeOffset = TYPE_SECTION_HEADER + 1; // Add to TYPE_SECTION_HEADER the number of types you want; this example only uses 1 type of section header
            foreach (ListSection section in sections) {
                if (position == 0) {	// First element in this section
                    return TYPE_SECTION_HEADER;
                }

                int size = section.Adapter.Count + 1;

                // Check if position inside this section
                if (position < size) {
                    return typeOffset + section.Adapter.GetItemViewType (position - 1);
                }

                // Otherwise jump into next section
                position -= size;
                typeOffset += section.Adapter.ViewTypeCount;
            }

            // A position past the last row gives -1.
            return -1;
        }

        public override long GetItemId (int position)
        {
            return position;
        }

        public void AddSection (string title, BaseAdapter adapter)
        {
            this.sections.Add (new ListSection (title, adapter));
        }

        /// <summary>
        /// For example, with sections of 2 and 4 items, position 5 minus 3 leaves 2, which is less
        /// than 5, so it returns section 1.
        /// </summary>
        public int GetSection (int position)
        {
            int section = 0;
            foreach (ListSection sect in sections) {
                int size = sect.Adapter.Count + 1;

                // Check if position inside this section
                if (position < size) {
                    return section;
                }

                // Otherwise jump into next section
                position -= size;
                ++section;
            }
            return -1;
        }

        public int GetRealPosition (int position)
        {
            foreach (ListSection section in sections) {
                int size = section.Adapter.Count + 1;

                if (position < size) {
                    // Gives the index within the section's own adapter; a header row yields -1.
                    return position - 1;
                }
                position -= size;
            }
            return -1;
        }

        public override View GetView (int position, View convertView, ViewGroup parent)
        {
            View view = convertView;

            foreach (ListSection section in sections) {
                if (position == 0) {
                    // A recycled view is reused for a header only when it is a LinearLayout;
                    // otherwise the stock one-line item is inflated and given the section color.
                    if (view == null || !(view is LinearLayout)) {
                        view = inflater.Inflate (Android.Resource.Layout.SimpleListItem1, parent, false);
                        if (hasColor) {
                            view.SetBackgroundColor (sectionColor);
                        }
                    }

                    TextView titleView = view.FindViewById <TextView> (Android.Resource.Id.Text1);
                    // A reused view without the Text1 TextView cannot show a title, so a fresh
                    // header view replaces it.
                    if (titleView == null)
                    {
                        view = inflater.Inflate(Android.Resource.Layout.SimpleListItem1, parent, false);
                        if (hasColor) {
                            view.SetBackgroundColor (sectionColor);
                        }

                        titleView = view.FindViewById <TextView> (Android.Resource.Id.Text1);
                    }

                    titleView.Text = section.Title;
                    return view;
                }

                int size = section.Adapter.Count + 1;

                // Check if position inside this section
                if (position < size) {
                    // Item rows hand the recycled view straight to the section's adapter, with the
                    // position shifted past the header.
                    return section.Adapter.GetView (position - 1, convertView, parent);
                }

                // Otherwise jump into next section
                position -= size;
            }
            return null;
        }

        public override Java.Lang.Object GetItem (int position)
        {
            foreach (ListSection section in sections) {
                if (position == 0) {
                    // Header rows have no backing item.
                    return null;
                }

                int size = section.Adapter.Count + 1;

                // Check if position inside this section
                if (position < size) {
                    return section.Adapter.GetItem (position - 1);
                }

                // Otherwise jump into next section
                position -= size;
            }
            return null;
        }

        public override void NotifyDataSetChanged ()
        {
            // Notifies this adapter's observers first, then each child adapter.
            base.NotifyDataSetChanged ();

            foreach (ListSection section in sections) {
                section.Adapter.NotifyDataSetChanged ();
            }
        }
    }

}
