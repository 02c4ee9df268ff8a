// Does the part of Android's MainActivity: makes the app with the platform initializer and the start parameters,
// runs its start, prints the pages it shows, and on end of input puts it to sleep. Each input line does what a
// user's tap would: "set <property> <value>" or "do <command> [parameter]" on the view model of the page shown that has it
// (the page on top first; a dotted path reaches into the view model), after which the pages shown are printed.
//   dotnet run --project example -- --app-data <folder> [intent data, e.g. veldatix.torvalix://login?...]
using System.Windows.Input;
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
Example.PrintPages(app);

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length >= 2 && (words[0] == "set" || words[0] == "do"))
    {
        Example.Act(app, words[0], words[1], words.Length > 2 ? words[2] : null);
        Example.PrintPages(app);
    }
}

app.SendSleep();

static class Example
{
    public static void PrintPages(Application app)
    {
        Console.WriteLine("Shows: " + string.Join(" / ", settledPages(app).Select(x => $"{x.GetType().Name} ({x.BindingContext?.GetType().Name ?? "no view model"})")));
    }

    /// <summary>Sets the property or runs the command on the first view model, from the page on top down, that has it.</summary>
    public static void Act(Application app, string verb, string path, string value)
    {
        foreach (var viewModel in pages(app.MainPage).Select(x => x.BindingContext).Where(x => x != null).Reverse())
        {
            var names = path.Split('.');
            var target = names.SkipLast(1).Aggregate((object)viewModel, (current, name) => current?.GetType().GetProperty(name)?.GetValue(current));
            var property = target?.GetType().GetProperty(names.Last());
            if (property == null)
            {
                continue;
            }

            if (verb == "set")
            {
                property.SetValue(target, Convert.ChangeType(value, property.PropertyType));
            }
            else
            {
                ((ICommand)property.GetValue(target))?.Execute(value);
            }

            return;
        }

        Console.WriteLine($"No page shown has {path}.");
    }

    /// <summary>The pages on the screen, outermost first, once navigation has settled.</summary>
    private static List<Page> settledPages(Application app)
    {
        var pages = new List<Page>();
        for (var i = 0; i < 40; i++)
        {
            Thread.Sleep(250);
            var now = Example.pages(app.MainPage).ToList();
            if (now.Count > 0 && now.SequenceEqual(pages) && !(now.Last() is NavigationPage))
            {
                break;
            }

            pages = now;
        }

        return pages;
    }

    private static IEnumerable<Page> pages(Page page)
    {
        if (page == null)
        {
            yield break;
        }

        yield return page;
        var inner = page switch
        {
            FlyoutPage flyout => new[] { flyout.Detail },
            NavigationPage navigation => navigation.Navigation.NavigationStack.ToArray(),
            _ => Array.Empty<Page>()
        };
        foreach (var child in inner.SelectMany(pages))
        {
            yield return child;
        }
    }
}
