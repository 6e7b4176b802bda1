/*
 * Refreshes the app's Start tiles from stored data. UpdateTileCount sets the primary tile's count
 * to the homework still open and due. UpdateSecondaryTile creates, updates or removes a tile
 * showing today's next class, depending on its flag. Both read the Sterling database through
 * SterlingService.Current, so the service must already be started.
 */
using System;
using System.Linq;
using Microsoft.Phone.Shell;
using System.Threading;

namespace Metroclass
{
    public class TileHelper
    {
        public static void UpdateTileCount()
        {
            // The first entry in ShellTile.ActiveTiles is the application's primary tile.
            var tile = ShellTile.ActiveTiles.First();
            
            // With the setting off, the tile is reset to the plain title and a zero count.
            if (SettingsHelper.GetValueOrDefault("ShowHomeworkCount", SettingsHelper.ShowHomworkCountSettingDefault))
            {
                var count = 0;
                var title = "metroclass";
                if (tile != null)
                {
                    // Counts homework not completed and due today or later; the due-date index
                    // holds the local date as picked, so it is compared with today's local midnight.
                    var homeworks =
                        from h in SterlingService.Current.Database.Query<Homework, DateTime, int>("Homework_DueDate")
                        where (h.Index >= DateTime.Today) && (h.LazyValue.Value.IsCompleted == false)
                        orderby h.LazyValue.Value.IsCompleted
                        select h.LazyValue.Value;

                    // For example, three open items due today or later plus one overdue item give
                    // a count of 3 and the localized homework title. A count of zero keeps the
                    // "metroclass" title.
                    count = homeworks.Count();

                    if (count > 0)
                    {
                        title = Res.Lang.HomeworkTileTitle;
                    }

                    var update = new StandardTileData()
                    {
                        Title = title,
                        Count = count
                    };

                    tile.Update(update);
                }
            }
            else
            {
                var update = new StandardTileData()
                {
                    Title = "metroclass",
                    Count = 0
                };
                tile.Update(update);
            }
        }

        public static void UpdateSecondaryTile(bool status)
        {
            // The secondary tile is found by the "Tile=Nextclass" marker in its URI, the same
            // query string used when it is created below.
            var tile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("Tile=Nextclass"));
            if (status)
            {
                // Keeps today's courses whose start time of day is later than now, earliest first.
                // At 10:15, with classes at 09:00, 11:00 and 14:00, the 11:00 class is picked.
                var nextclass =
                    from r in SterlingService.Current.Database.Query<Course, int, int>("Course_Day")
                    where (r.Index == DateTimeHelper.GetTodayofWeek()) && (r.LazyValue.Value.StartTime.TimeOfDay > DateTime.Now.TimeOfDay)
                    orderby r.LazyValue.Value.StartTime.TimeOfDay
                    select r.LazyValue.Value;

                // When no class is left today, the tile is neither created nor updated, so it
                // keeps showing its last content.
                if (nextclass.Count() > 0)
                {
                    var Course = nextclass.First();
                    StandardTileData TileData;

                    if (Course != null)
                    {
                        TileData = new StandardTileData()
                        {
                            Title = Course.Name,
                            BackgroundImage = new Uri("nextclass.png", UriKind.Relative),
                            BackTitle = Course.StartTime.ToString(Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern),
                            BackContent = Course.Location
                        };
                    }
                    else
                    {
                        TileData = new StandardTileData()
                        {
                            Title = Res.Lang.nextclassisfree,
                            BackgroundImage = new Uri("nextclass.png", UriKind.Relative),
                            BackTitle = null,
                            BackContent = null
                        };
                    }

                    // A missing tile is created pointing to the main page with the marker query
                    // string, and an existing one is updated in place.
                    if (tile == null)
                    {

                        ShellTile.Create(new Uri("/MainPage.xaml?Tile=Nextclass", UriKind.Relative), TileData);

                    }
                    else
                    {
                        tile.Update(TileData);
                    }
                }
            }
            else
            { 
                // With status false, the tile is deleted if present. Nothing happens if it was
                // never pinned.
                if (tile != null)
                {
                    tile.Delete();
                }
            }
        }
    }
}
