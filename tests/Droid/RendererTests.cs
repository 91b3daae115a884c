/*
 * Tests the app's Android renderers and native services inside the running app. Each test builds a
 * Forms element or cell and gets its platform view through the platform's own renderer lookup. It
 * then inspects the Android views, their drawables, or the operations recorded on a Canvas.
 * Changes that post work to the main thread go through Run so that the posted work is processed
 * before the assertions. The native service tests resolve INativeServices through
 * DependencyService and check what it leaves in the calendar provider, in the started intents, in
 * the opened URIs and in GcmClient's call log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Gcm;
using SolriTra.Mobile;
using SolriTra.Mobile.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static SolriTra.Tests.Jobs.AppHarness;
using AView = Android.Views.View;
using Button = Xamarin.Forms.Button;
using Color = Xamarin.Forms.Color;
using ImageButton = Android.Widget.ImageButton;

namespace SolriTra.Tests.Droid
{
    /// <summary>004's renderers through their own entries, found as the platform finds them (D1), and NativeServices (D2), in the app MainActivity started.</summary>
    [Collection(ServerFixture.Collection)]
    public class RendererTests
    {
        /// <summary>
        /// StartApp returns at once while the app it launched is still Application.Current, so only
        /// the first test in the run pays for the launch.
        /// </summary>
        public RendererTests(ServerFixture server) => StartApp(server);

        /// <summary>
        /// Forms.Context serves as the activity here; the navigation test casts it to
        /// Android.App.Activity to read the action bar.
        /// </summary>
        static Context Activity => Forms.Context;

        /// <summary>
        /// If the renderer registered for the element is not a T, the cast throws, so each call
        /// also checks which renderer the platform picks. The layout fixes the bounds: at the
        /// default 100 the circles are centred at (50,50), and at 120 the arc's box is
        /// [0,0][120,120].
        /// </summary>
        static T Render<T>(VisualElement element, int size = 100) where T : IVisualElementRenderer
        {
            var renderer = (T)Platform.CreateRendererWithContext(element, Activity);
            renderer.View.Layout(0, 0, size, size);
            return renderer;
        }

        /// <summary>
        /// The view is drawn onto a fresh Canvas on every call, so each call returns a complete
        /// list of trimmed operations that earlier calls do not affect.
        /// </summary>
        static List<string> Drawn(AView view) { var canvas = new Canvas(); view.Draw(canvas); return canvas.Operations.Select(o => o.Trim()).ToList(); }

        /// <summary>
        /// The handler type registered for the cell's runtime type is created with its
        /// parameterless constructor, then asked for a new view with no view to reuse and no
        /// parent.
        /// </summary>
        static AView Cell(Cell cell) => ((CellRenderer)Activator.CreateInstance(Registrar.Registered.GetHandlerType(cell.GetType()))).GetCell(cell, null, null, Activity);

        /// <summary>
        /// Any drawable that is not a BitmapDrawable fails the cast, so assertions through this
        /// helper also check the kind of drawable; the names carry no file extension.
        /// </summary>
        static string Name(Drawable d) => ((BitmapDrawable)d).Bitmap.Name;

        [Fact]
        public void D1_ScheduleItemCellShowsTheSessionAndItsButtonAddsAndRemovesIt()
        {
            SignedIn("jo"); // the schedule the row reads is loaded
            var topic = new Topic { Id = Guid.Parse("b3000000-0000-4000-8000-000000000005"), Title = "Batteries for Homes", Room = "Hall B", Start = new DateTime(2015, 3, 4, 9, 0, 0), Finish = new DateTime(2015, 3, 4, 10, 0, 0) };
            var cell = new ScheduleItemCell();
            // The cell replaces the Topic with a SessionCellViewModel, which the next line reads
            // back; that model's ButtonIconSource and IsWorking drive the waits below.
            Run(() => cell.BindingContext = topic);
            var vm = (SessionCellViewModel)cell.BindingContext;
            var view = Cell(cell);
            // The expected time text comes from the topic's 9:00 start and 10:00 finish, including
            // the double space before AM.
            Assert.Equal(new[] { "Batteries for Homes", "9:00  AM - 10:00  AM" }, new[] { Resource.Id.itemTitle, Resource.Id.itemTime }.Select(id => view.FindViewById<TextView>(id).Text));
            var button = view.FindViewById<ImageButton>(Resource.Id.mainImageButton);
            Wait(() => vm.ButtonIconSource == "plus.png", "the row's add icon"); // the row has read the schedule
            // The first click adds the session, so the icon becomes check. The second click
            // removes it, so the icon returns to plus. Waiting for IsWorking to clear keeps the
            // next click from starting while a toggle is still running.
            foreach (var icon in new[] { "check", "plus" })
            {
                Run(() => button.PerformClick());
                Wait(() => !vm.IsWorking && Name(button.Drawable) == icon, "the button showing " + icon);
                Assert.Equal(ViewStates.Visible, button.Visibility);
            }
        }

        [Fact]
        public void D1_IconCellShowsTitleSubtitleIconAndItsDisclosureButtonRunsTheCommand()
        {
            var tapped = 0;
            var vm = ViewModelBinder.GetViewModel<DetailDisclosureCellViewModel>();
            vm.Init("Dana Whitfield", "HelioWorks", "help", DetailDisclosureTypes.People);
            // The command only counts its calls, so the tap count shows that the disclosure button
            // runs it exactly once.
            vm.DetailDisclosureTappedCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() => tapped++);
            var view = Cell(new IconImageCell { BindingContext = vm });
            Assert.Equal(new[] { "Dana Whitfield", "HelioWorks" }, new[] { Resource.Id.iconLabel, Resource.Id.iconSubLabel }.Select(id => view.FindViewById<TextView>(id).Text));
            Assert.Equal("help", Name(view.FindViewById<ImageView>(Resource.Id.iconImageLeft).Drawable));
            var disclosure = view.FindViewById<ImageButton>(Resource.Id.iconImageRight);
            Assert.Equal("new_conversation_mask", Name(disclosure.Drawable));
            // PerformClick is called without Run, and the count is checked at once, so the command
            // runs inside the click itself.
            disclosure.PerformClick();
            Assert.Equal(1, tapped);
            // The same view model in an IconShapeCell leaves the left image view Gone.
            Assert.Equal(ViewStates.Gone, Cell(new IconShapeCell { BindingContext = vm }).FindViewById<ImageView>(Resource.Id.iconImageLeft).Visibility);
        }

        [Fact]
        public void D1_IconButtonDrawsItsIconInACircleWithAWhiteRing()
        {
            var button = new IconButton { IconImage = "check.png", Color = Color.Red };
            var renderer = Render<IconButtonRenderer>(button);
            // The background is checked only after this text change has run on the main loop.
            Run(() => button.Text = " ");
            Assert.Equal("check", Name(((ButtonRenderer)renderer).Control.Background));
            // Drawing with a layout of 100 gives a save, a clip to the circle at (50,50) with
            // radius 45, and a fill with the button's red.
            Assert.Equal(new[] { "Save", "ClipPath circle(50,50,45)", "DrawColor #FFFF0000" }, Drawn(renderer.View).Take(3));
            // The ring is the last operation, a white stroke of width 5 on the same circle.
            Assert.Equal("DrawPath circle(50,50,45) STROKE #FFFFFFFF w=5", Drawn(renderer.View).Last());
            // Tree skips invisible elements, so Single finds the one visible IconButton in the
            // evaluation cell.
            var info = Tree(new EvaluationCell { BindingContext = ViewModelBinder.GetViewModel<EvaluationCellViewModel>() }.View).OfType<IconButton>().Single();
            renderer = Render<IconButtonRenderer>(info);
            Run(() => info.Text = " ");
            Assert.Equal("info_color", Name(((ButtonRenderer)renderer).Control.Background));
        }

        [Fact]
        public void D1_CircleImageClipsTheImageToACircleWithAHighlightRing()
        {
            var renderer = Render<CircleImageRenderer>(new CircleImage { ImageSource = "plus.png" });
            var drawn = Drawn(renderer.View);
            Assert.Equal(new[] { "Save", "ClipPath circle(50,50,45)" }, drawn.Take(2));
            Assert.Contains(drawn, o => o.StartsWith("DrawBitmap plus"));
            // The orange ring is drawn last, after the bitmap, so it sits on top of the clipped
            // image.
            Assert.Equal("DrawPath circle(50,50,45) STROKE #FFE57200 w=5", drawn.Last());
        }

        [Fact]
        public void D1_ShapeViewDrawsItsProgressIndicator()
        {
            // For 75 percent the sweep is 0.75 × 360 = 270 degrees, starting at -90. StartsWith
            // leaves the rest of that single operation unchecked.
            var renderer = Render<ShapeRenderer>(new ShapeView { ShapeType = ShapeType.CircleIndicator, IndicatorPercentage = 75, Color = Color.Blue }, 120);
            Assert.StartsWith("DrawArc [0,0][120,120] -90 270 True", Drawn(renderer.View).Single());
        }

        [Fact]
        public void D1_NavigationPageShowsTheLogoAndMovesHighPriorityToolbarItemsToABottomBar()
        {
            // Each page has the given number of labels in a StackLayout and one secondary toolbar
            // item at priority 150, which is the item the navigation renderer moves into a bottom
            // bar.
            ContentPage Page(string item, int labels)
            {
                var p = new ContentPage { Content = new StackLayout { Children = { new Label() } } };
                for (var i = 1; i < labels; i++) ((StackLayout)p.Content).Children.Add(new Label());
                p.ToolbarItems.Add(new ToolbarItem { Text = item, Order = ToolbarItemOrder.Secondary, Priority = 150 });
                return p;
            }
            // The bar counts as present when any visible Button under the page shows the item's
            // text.
            bool Bar(Page p, string item) => Tree(p).OfType<Button>().Any(b => b.Text == item);
            var page = Page("Now", 1);
            var navigation = new SolriTraNavigationPage(page);
            Render<SolriTraNavigationRenderer>(navigation);
            // After rendering, the item has left ToolbarItems and now shows as a button inside the
            // page.
            Assert.Empty(page.ToolbarItems);
            Assert.True(Bar(page, "Now"));
            Assert.Equal("etandoNavigationLogo", Name(((Android.App.Activity)Activity).ActionBar.Icon));
            // A pushed page whose layout has as many children as the first one has with its bar, and a pushed tabbed page, get theirs.
            var next = Page("Export", 2);
            Run(() => navigation.PushAsync(next));
            Assert.True(Bar(next, "Export"));
            var tab = Page("Filter", 1);
            Run(() => navigation.PushAsync(new TabbedPage { Children = { tab } }));
            Assert.True(Bar(tab, "Filter"));
        }

        static INativeServices Native => DependencyService.Get<INativeServices>();

        [Fact]
        public void D2_AddMyCalendarWritesTheDatedAgendaItemsIntoTheDeviceCalendar()
        {
            // A calendar row with _id 7 gives the service a calendar to write into; the event must
            // then carry calendar_id 7.
            var resolver = Activity.ContentResolver;
            var calendar = new ContentValues();
            calendar.Put("_id", 7L);
            resolver.Insert(Android.Provider.CalendarContract.Calendars.ContentUri, calendar);
            var start = new DateTime(2015, 3, 3, 9, 30, 0);
            // Only the dated item should become an event, which the final MoveToNext check shows.
            Native.AddMyCalendarToNativeCalendar(new List<Agenda> { new Agenda { Title = "Registration", Description = "Hall A", Start = start, Finish = start.AddHours(1) }, new Agenda { Title = "Undated" } });
            using var events = resolver.Query(Android.Provider.CalendarContract.Events.ContentUri, new[] { "title", "description", "calendar_id", "dtstart", "dtend" }, null, null, null);
            Assert.True(events.MoveToNext());
            Assert.Equal("Registration|Hall A|7", string.Join("|", events.GetString(0), events.GetString(1), events.GetString(2)));
            // Both times are compared in whole minutes, dividing milliseconds by 60000, with the
            // start read as local time.
            Assert.Equal(new DateTimeOffset(start).ToUnixTimeMilliseconds() / 60000, events.GetLong(3) / 60000);
            // A one-hour item gives 60 minutes between dtstart and dtend.
            Assert.Equal(60, (events.GetLong(4) - events.GetLong(3)) / 60000);
            Assert.False(events.MoveToNext());
        }

        [Fact]
        public void D2_OneNoteUriPushAndVersionServices()
        {
            Native.OpenOneNote();
            Assert.Equal("market://details?id=com.microsoft.office.onenote", ContextWrapper.StartedIntents.Last().Data.ToString());
            Assert.True(Native.LaunchUriAsync(new Uri("tel:555-0100")));
            Assert.Equal("tel:555-0100", AndroidPlatformServices.OpenedUris.Last().OriginalString);
            // Clearing the call log first leaves only this test's calls in the expected sequence.
            GcmClient.Calls.Clear();
            // Enabling returns true after the device and manifest checks and a registration with
            // the sender id. Disabling returns false and unregisters.
            Assert.True(Native.TogglePushNotifications(true));
            Assert.False(Native.TogglePushNotifications(false));
            Assert.Equal(new[] { "CheckDevice", "CheckManifest", "Register YOUR_SENDER_ID", "UnRegister" }, GcmClient.Calls);
            // The three checks show that the running system version satisfies 4.4 and 5.0 but not
            // 5.1.
            Assert.Equal(new[] { true, true, false }, new[] { (4, 4), (5, 0), (5, 1) }.Select(v => Native.CheckSystemVersion(v.Item1, v.Item2)));
        }
    }
}
