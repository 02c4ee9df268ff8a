// Does the part of Android's MainActivity: makes the app with the platform initializer and the start parameters,
// runs its start, prints the pages it shows, and on end of input puts it to sleep.
//   dotnet run --project example -- --app-data <folder> [intent data, e.g. veldatix.torvalix://login?...]
using Prism.Navigation;
using Veldatix.Torvalix.App;
using Veldatix.Torvalix.App.Droid.Services;
using Xamarin.Forms;

var appData = Path.GetFullPath("appdata");
string intentData = null;
for (var i = 0; i < args.Length; i++)
{
    if (args[i] == "--app-data" && i + 1 < args.Length)
    {
        appData = Path.GetFullPath(args[++i]);
    }
    else
    {
        intentData = args[i];
    }
}

var parameters = new NavigationParameters();
if (intentData != null)
{
    parameters.Add("intentData", intentData);
}

var app = new App(new PlatformInitializer(appData), parameters);
app.SendStart();
Console.WriteLine($"App data: {appData}");
Console.WriteLine("Shows: " + string.Join(" / ", Example.Pages(app.MainPage, TimeSpan.FromSeconds(10))));

while (Console.ReadLine() != null)
{
}

app.SendSleep();

static partial class Example
{
    /// <summary>The pages on the screen, outermost first, each with its view model, once navigation has settled.</summary>
    public static IEnumerable<string> Pages(Page mainPage, TimeSpan wait)
    {
        var until = DateTime.Now + wait;
        var pages = describe(mainPage).ToList();
        while (DateTime.Now < until)
        {
            Thread.Sleep(250);
            var now = describe(Application.Current.MainPage).ToList();
            if (now.SequenceEqual(pages) && pages.Count > 0 && !(pages.Last().StartsWith(nameof(NavigationPage))))
            {
                break;
            }

            pages = now;
        }

        return pages;
    }

    private static IEnumerable<string> describe(Page page)
    {
        if (page == null)
        {
            yield break;
        }

        yield return $"{page.GetType().Name} ({page.BindingContext?.GetType().Name ?? "no view model"})";
        var inner = page switch
        {
            FlyoutPage flyout => new[] { flyout.Detail },
            NavigationPage navigation => navigation.Navigation.NavigationStack.ToArray(),
            _ => Array.Empty<Page>()
        };
        foreach (var child in inner.SelectMany(describe))
        {
            yield return child;
        }
    }
}
