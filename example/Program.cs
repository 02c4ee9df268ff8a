// Does the part of Android's MainActivity: makes the app with the platform initializer and the start parameters,
// runs its start, prints the pages it shows, and on end of input puts it to sleep. Each input line does what a
// user would on the phone, after which the pages shown are printed:
//   set <path> <value>     types a value into the property of the view model of the page shown that has it (the page
//                          on top first; a dotted path reaches into the view model, [n] into a list)
//   do <path> [parameter]  taps the command there; a parameter or value "@<path>" is that object of the shown view models,
//                          or the element of a shown page with that name
//   show <path>            prints what the page shows there: the simple values of the object, or of each item of a list
//   tab <n>                chooses tab n (from 0) of the tabbed page shown on top
//   back                   presses the hardware back button
//   answer <button>        answers the next dialog with that button
//   sign                   draws a signature on the signature pad of the page on top
//   touch <x> <y> [<x2> <y2>]  draws the drawing canvases of the page on top and touches them and its touch effects with a
//                          finger: pressed at (x, y), moved to (x2, y2) where given, and released
//   tap <name>             taps what the page on top shows by its name: an element's x:Name, a toolbar item's text or an
//                          image's resource name
//   photos <folder>        the camera's photos are taken from that folder
//   pick <file>            the file picker picks that file
//   wait <seconds>         leaves the app open that long (the message queues send what is queued)
//   link <data>            a link sent to the running app, as Android's MainActivity.OnNewIntent hands it on
//   dotnet run --project example -- --app-data <folder> [intent data, e.g. veldatix.torvalix://login?...]
using System.Reflection;
using System.Windows.Input;
using Prism;
using Prism.Ioc;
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
    var argument = words.Length > 1 ? string.Join(' ', words.Skip(1)) : null;
    switch (words.FirstOrDefault())
    {
        case "set" or "do" when words.Length >= 2:
            Example.Act(app, words[0], words[1], words.Length > 2 ? words[2] : null);
            break;
        case "show" when argument != null:
            Example.Show(app, argument);
            continue;
        case "tab" when int.TryParse(argument, out var tab):
            Example.ChooseTab(app, tab);
            break;
        case "back":
            app.Container.Resolve<INavigationService>().GoBackAsync();
            break;
        case "sign":
            Example.Sign(app);
            break;
        case "touch" when Example.Points(argument) is { Length: 2 or 4 } points:
            Example.Touch(app, points);
            break;
        case "tap" when argument != null:
            Example.Tap(app, argument);
            break;
        case "answer" when argument != null:
            Page.DialogAnswers.Enqueue(argument);
            break;
        case "photos" when argument != null:
            Xamarin.Essentials.MediaPicker.PhotosFolder = Path.GetFullPath(argument);
            break;
        case "pick" when argument != null:
            Xamarin.Essentials.FilePicker.FileToPick = Path.GetFullPath(argument);
            break;
        case "wait" when int.TryParse(argument, out var seconds):
            Thread.Sleep(TimeSpan.FromSeconds(seconds));
            break;
        case "link" when argument != null:
            Veldatix.Base.App.AppBase.Instance.ProcessIntent(argument);
            break;
        default:
            continue;
    }

    Example.PrintPages(app);
}

app.SendSleep();

static class Example
{
    public static void PrintPages(PrismApplicationBase app)
    {
        Console.WriteLine("Shows: " + string.Join(" / ", settledPages(app).Select(x => $"{x.GetType().Name} ({x.BindingContext?.GetType().Name ?? "no view model"})"
            + (x is TabbedPage tabbed ? " tabs: " + string.Join(", ", tabbed.Children.Select((tab, i) => $"{(tab == tabbed.CurrentPage ? "*" : "")}{i} {tab.GetType().Name} ({tab.BindingContext?.GetType().Name ?? "no view model"})")) : ""))));
    }

    /// <summary>Sets the property or runs the command on the first view model, from the page on top down, that has it.</summary>
    public static void Act(PrismApplicationBase app, string verb, string path, string value)
    {
        foreach (var viewModel in reachableViewModels(app))
        {
            var (target, property) = propertyAt(viewModel, path);
            if (property == null)
            {
                continue;
            }

            var argument = value != null && value.StartsWith('@') ? find(app, value.Substring(1)) : value;
            if (verb == "set")
            {
                property.SetValue(target, convert(argument, property.PropertyType));
            }
            else if (member(target, path.Split('.').Last()) is ICommand command)
            {
                var parameterType = command.GetType().IsGenericType ? command.GetType().GetGenericArguments()[0] : typeof(object);
                command.Execute(convert(argument, parameterType));
            }
            else
            {
                Console.WriteLine($"The page shown offers no {path}.");
            }

            return;
        }

        Console.WriteLine($"No page shown has {path}.");
    }

    /// <summary>Prints the simple values (text, numbers, dates, flags) of the object the path names, or of each item of its list.</summary>
    public static void Show(PrismApplicationBase app, string path)
    {
        settledPages(app);
        var value = find(app, path);
        if (value == null)
        {
            Console.WriteLine(reachableViewModels(app).Any(x => propertyAt(x, path).Property != null) ? $"{path}: empty" : $"No page shown has {path}.");
            return;
        }

        var items = value is System.Collections.IEnumerable list and not string ? list.Cast<object>() : new[] { value };
        if (!items.Any())
        {
            Console.WriteLine($"{path}: none");
        }

        foreach (var (item, i) in items.Select((x, i) => (x, i)))
        {
            var simple = item?.GetType().GetProperties().Where(x => x.GetMethod?.IsPublic == true && x.GetIndexParameters().Length == 0 && (x.PropertyType.IsPrimitive || x.PropertyType.IsEnum
                || new[] { typeof(string), typeof(decimal), typeof(DateTime), typeof(Guid) }.Contains(Nullable.GetUnderlyingType(x.PropertyType) ?? x.PropertyType)));
            Console.WriteLine($"{path}[{i}]: " + (simple == null || item is string || item.GetType().IsValueType ? $"{item}"
                : string.Join(", ", simple.Select(x => $"{x.Name}={read(x, item)}"))));
        }
    }

    /// <summary>The value of the property, or what its getter threw.</summary>
    private static object read(System.Reflection.PropertyInfo property, object item)
    {
        try
        {
            return property.GetValue(item);
        }
        catch (System.Reflection.TargetInvocationException exception)
        {
            return $"({exception.InnerException?.GetType().Name})";
        }
    }

    /// <summary>Draws a signature (two strokes) with a finger on the signature pads of the page on top.</summary>
    public static void Sign(PrismApplicationBase app)
    {
        var pads = elements(visiblePages(app).Last()).Select(x => x.Value).OfType<SignaturePad.Forms.SignaturePadView>().ToList();
        foreach (var pad in pads)
        {
            pad.Points = new[] { new Point(10, 40), new Point(30, 10), new Point(50, 40), new Point(-10000, -10000), new Point(60, 30), new Point(90, 30) };
        }

        if (pads.Count == 0)
        {
            Console.WriteLine("No page shown has a signature pad.");
        }
    }

    /// <summary>The numbers of the words, or null where one is not a number.</summary>
    public static float[] Points(string words)
    {
        var numbers = (words ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries)
            .Select(x => float.TryParse(x, System.Globalization.CultureInfo.InvariantCulture, out var number) ? number : float.NaN).ToArray();
        return numbers.Any(float.IsNaN) ? null : numbers;
    }

    /// <summary>Draws the drawing canvases of the page on top and of the views of its shown tab (laid out as a phone's page, 360 x 640),
    /// and touches them and the touch effects there with a finger: pressed at the first point, moved to the second where given,
    /// and released.</summary>
    public static void Touch(PrismApplicationBase app, float[] points)
    {
        var shown = shownElements(app).Select(x => x.Element).Distinct().ToList();
        var canvases = shown.OfType<SkiaSharp.Views.Forms.SKCanvasView>().ToList();
        var effects = shown.SelectMany(x => x.Effects.OfType<Veldatix.Base.App.Behaviors.CustomEventArgs.TouchEffect>().Select(effect => (Element: x, Effect: effect))).ToList();
        foreach (var canvas in canvases)
        {
            canvas.Layout(new Rectangle(0, 0, canvas.CanvasSize.Width, canvas.CanvasSize.Height));
            canvas.InvalidateSurface();
        }

        var pressed = Veldatix.Base.App.Behaviors.CustomEventArgs.TouchActionType.Pressed;
        var moved = Veldatix.Base.App.Behaviors.CustomEventArgs.TouchActionType.Moved;
        var released = Veldatix.Base.App.Behaviors.CustomEventArgs.TouchActionType.Released;
        foreach (var (action, at) in points.Length == 4 ? new[] { (pressed, 0), (moved, 2), (released, 2) } : new[] { (pressed, 0), (released, 0) })
        {
            foreach (var canvas in canvases)
            {
                canvas.SendTouch(new SkiaSharp.Views.Forms.SKTouchEventArgs(1, Enum.Parse<SkiaSharp.Views.Forms.SKTouchAction>(action.ToString()),
                    new SkiaSharp.SKPoint(points[at], points[at + 1]), action != released));
            }

            foreach (var (element, effect) in effects)
            {
                effect.OnTouchAction(element, new Veldatix.Base.App.Behaviors.CustomEventArgs.TouchActionEventArgs(1, action, new Point(points[at], points[at + 1]), action != released));
            }
        }

        if (canvases.Count == 0 && effects.Count == 0)
        {
            Console.WriteLine("No page shown has a drawing to touch.");
        }
    }

    /// <summary>Taps what the page on top shows by its name: an element's x:Name (the view in it that takes taps), a toolbar item's
    /// text or an image's resource name (whole or its end).</summary>
    public static void Tap(PrismApplicationBase app, string name)
    {
        var element = shownElements(app).FirstOrDefault(x => x.Name == name || x.Element is MenuItem { Text: var text } && text == name
            || x.Element is Image { Source: StreamImageSource { Resource: { } resource } } && (resource == name || resource.EndsWith("." + name))).Element;
        var view = element == null ? null : descendants(element).Select(x => x.Element).OfType<View>().FirstOrDefault(x => x.GestureRecognizers.Any());
        if (element is MenuItem item)
        {
            item.Activate();
        }
        else if (view != null)
        {
            view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList().ForEach(x => x.SendTapped(view));
        }
        else
        {
            Console.WriteLine($"The page shown has no {name} to tap.");
        }
    }

    /// <summary>Chooses a tab of the tabbed page on top, as a tap on the tab bar does.</summary>
    public static void ChooseTab(PrismApplicationBase app, int tab)
    {
        var tabbedPage = visiblePages(app).OfType<TabbedPage>().LastOrDefault();
        if (tabbedPage == null || tab < 0 || tab >= tabbedPage.Children.Count)
        {
            Console.WriteLine($"No tabbed page shown has tab {tab}.");
            return;
        }

        tabbedPage.CurrentPage = tabbedPage.Children[tab];
    }

    /// <summary>The object a path names in the first view model, from the page on top down, that has it, else the element of
    /// a shown page that has that name (x:Name), as a command parameter in XAML names it.</summary>
    private static object find(PrismApplicationBase app, string path)
        => reachableViewModels(app).Select(x => path.Split('.').Aggregate((object)x, member)).FirstOrDefault(x => x != null)
           ?? visiblePages(app).Reverse().SelectMany(elements).FirstOrDefault(x => x.Name == path).Value;

    /// <summary>The named elements of a page or view (the fields its XAML makes, of its class and the classes it derives from).</summary>
    private static IEnumerable<(string Name, object Value)> elements(Element element)
    {
        for (var type = element.GetType(); type.Assembly != typeof(Page).Assembly; type = type.BaseType)
        {
            foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
            {
                yield return (field.Name, field.GetValue(element));
            }
        }
    }

    /// <summary>What the page on top shows: it, the views in it and in them (their content and named views), its toolbar items.</summary>
    private static IEnumerable<(string Name, Element Element)> shownElements(PrismApplicationBase app)
    {
        var top = visiblePages(app).Last();
        return descendants(top).Concat(top.ToolbarItems.Select(x => ((string)null, (Element)x)));
    }

    private static IEnumerable<(string Name, Element Element)> descendants(Element root)
    {
        var seen = new HashSet<Element> { root };
        var pending = new Queue<Element>(new[] { root });
        yield return (null, root);
        while (pending.TryDequeue(out var element))
        {
            foreach (var (name, child) in elements(element).Where(x => x.Value is View).Select(x => (x.Name, (Element)x.Value))
                         .Concat(element.LogicalChildren.Select(x => ((string)null, x))))
            {
                yield return (name, child);
                if (seen.Add(child))
                {
                    pending.Enqueue(child);
                }
            }
        }
    }

    /// <summary>The object a dotted path leads to in the view model, up to its last name, and the property that name gives it.</summary>
    private static (object Target, System.Reflection.PropertyInfo Property) propertyAt(object viewModel, string path)
    {
        var names = path.Split('.');
        var target = names.SkipLast(1).Aggregate(viewModel, member);
        return (target, target?.GetType().GetProperty(indexed(names.Last()).Name));
    }

    /// <summary>A property of the object, or an item of it where the name ends in [n] (an item of a list in a list: [n][m]).</summary>
    private static object member(object current, string name)
    {
        var (propertyName, indexes) = indexed(name);
        var value = current?.GetType().GetProperty(propertyName)?.GetValue(current);
        return indexes.Aggregate(value, (list, index) => (list as System.Collections.IEnumerable)?.Cast<object>().ElementAtOrDefault(index));
    }

    private static (string Name, int[] Indexes) indexed(string name)
    {
        var parts = name.Split('[');
        return (parts[0], parts.Skip(1).Select(x => int.Parse(x.TrimEnd(']'))).ToArray());
    }

    private static object convert(object value, Type type)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        return value is not string text || type.IsAssignableFrom(typeof(string)) ? value
            : type.IsEnum ? Enum.Parse(type, text)
            : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>The view models a tap can reach, from the page on top down: those of the top popup, else the top modal page,
    /// else the main page, each down to its current page (of a tabbed page its current tab).</summary>
    private static IEnumerable<object> reachableViewModels(PrismApplicationBase app)
        => visiblePages(app).Reverse().Select(x => x.BindingContext).Where(x => x != null).Distinct();

    private static IEnumerable<Page> visiblePages(PrismApplicationBase app)
    {
        for (var page = app.PopupStack.LastOrDefault() ?? app.ModalStack.LastOrDefault() ?? app.MainPage; page != null;)
        {
            yield return page;
            page = page switch
            {
                FlyoutPage flyout => flyout.Detail,
                NavigationPage navigation => navigation.CurrentPage,
                TabbedPage tabbed => tabbed.CurrentPage,
                _ => null
            };
        }
    }

    /// <summary>The pages on the screen, outermost first, once navigation has settled and no page shows that it is busy.</summary>
    private static List<Page> settledPages(PrismApplicationBase app)
    {
        var pages = new List<Page>();
        for (var i = 0; i < 120; i++)
        {
            Thread.Sleep(250);
            var now = shownPages(app).ToList();
            if (now.Count > 0 && now.SequenceEqual(pages) && !(now.Last() is NavigationPage) && !reachableViewModels(app).Any(x => busy(x, 2)))
            {
                break;
            }

            pages = now;
        }

        return pages.Where(x => !(x.Parent is TabbedPage)).ToList();
    }

    /// <summary>Whether the view model, or one it holds, shows a busy or refreshing indicator.</summary>
    private static bool busy(object viewModel, int depth)
        => viewModel.GetType().GetProperties().Where(x => x.GetMethod?.IsPublic == true && x.GetIndexParameters().Length == 0).Any(x =>
            x.PropertyType == typeof(bool) ? x.Name is "IsBusy" or "IsRefreshing" or "IsSomethingLoading" && read(x, viewModel) is true
            : depth > 0 && !x.PropertyType.IsValueType && read(x, viewModel) is System.ComponentModel.INotifyPropertyChanged held
              and not System.Collections.IEnumerable && busy(held, depth - 1));

    /// <summary>The main page down to its current pages, then the modal pages and the popups over it.</summary>
    private static IEnumerable<Page> shownPages(PrismApplicationBase app)
        => new[] { app.MainPage }.Concat(app.ModalStack).Concat(app.PopupStack).SelectMany(pages);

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
            TabbedPage tabbed => tabbed.Children.ToArray(),
            _ => Array.Empty<Page>()
        };
        foreach (var child in inner.SelectMany(pages))
        {
            yield return child;
        }
    }
}
