/*
 * Builds a scrollable one-day agenda grid for today: a time-label column and two equal event
 * columns, a 20-unit spacer row, then one 20-unit row per half hour from midnight with hour labels
 * and divider lines. Four coloured buttons sit at fixed row ranges, so their times depend on that
 * exact row layout.
 */
using SolriTra.Mobile.Framework;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class CalendarGridView : ContentPage
    {
        public CalendarGridView()
        {
            var grid = new Grid
            {
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) }
                },
                Padding = 5,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Fill
            };

            // DateTime.Today is midnight, so the loop runs 48 times and stops when adding 30
            // minutes rolls over into the next day.
            var date = System.DateTime.Today;
            int day = date.Day;

            // Because of this spacer, the slot starting at hour h lands in row 2h+1.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20, GridUnitType.Absolute) });

            while (date.Day == day)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20, GridUnitType.Absolute) });

                if (date.Minute == 0)
                {
                    var label = new Label
                    {
                        Text = date.ToString("h tt"),
                        TextColor = Color.Gray,
                        FontSize = 14,
                        VerticalOptions = LayoutOptions.Center
                    };

                    // The centred label spans the previous row and the new one, so its text
                    // straddles the top edge where this hour's line is drawn.
                    grid.Children.Add(label, 0, 1, grid.RowDefinitions.Count - 2, grid.RowDefinitions.Count);

                    var line = new BoxView
                    {
                        Color = Color.Gray,
                        HeightRequest = 1,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Start
                    };

                    // The end column is exclusive, so the line covers both event columns but only
                    // the hour's own row.
                    grid.Children.Add(line, 1, 3, grid.RowDefinitions.Count - 1, grid.RowDefinitions.Count);
                }

                date = date.AddMinutes(30);
            }

            // Zero spacing keeps every row exactly 20 units tall and adjacent, so row indices map
            // evenly to times.
            grid.RowSpacing = 0;

            var button = new Button { BackgroundColor = Color.Red, TextColor = Color.Black, Text = "Session Title: Which Could End Up Being", BorderRadius = 0, Opacity = .7 };
            // Rows 21 and 22 are the 10:00 and 10:30 slots, so this block runs from 10 AM to 11
            // AM.
            grid.Children.Add(button, 1, 2, 21, 23);

            button = new Button { BackgroundColor = Color.Gray, TextColor = Color.Black, Text = "Lunch Agenda Item", BorderRadius = 0, Opacity = 0.7 };
            // Rows 25 to 29 cover 12 PM to 2:30 PM; the next block ends at 1:30 PM and the last
            // covers 4 PM to 5 PM.
            grid.Children.Add(button, 1, 2, 25, 30);

            button = new Button { BackgroundColor = Color.Blue, TextColor = Color.Black, Text = "Lab Title", BorderRadius = 0, Opacity = 0.7 };
            grid.Children.Add(button, 2, 3, 25, 28);

            button = new Button { BackgroundColor = Color.Green, TextColor = Color.Black, Text = "Session Title", BorderRadius = 0, Opacity = 0.7 };
            grid.Children.Add(button, 1, 2, 33, 35);

            Content = new ScrollView() { Content = grid };
        }
    }
}
