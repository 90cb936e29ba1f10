// Stand-in for a browser page holding the Silverlight plug-in: opens the page at the address given, prints the
// grid's rows once the UI queue is empty, then plays the person's gestures, a line each, printing the screen
// again after each. An empty line or the end of input closes the page.
using System.Collections;
using System.Windows;
using SilverlightApplication1;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

App app = Application.Start<App>(new Uri(args[0]));
Dispatcher dispatcher = Deployment.Current.Dispatcher;
dispatcher.RunUntilEmpty();
RadGridView grid = (RadGridView)((MainPage)app.RootVisual).FindName("RadGridView1");
Print(null, null);
string line;
while (!string.IsNullOrEmpty(line = Console.ReadLine()))
{
    string[] words = line.Split(' ', 4);
    IEnumerable popup = null;
    string error = null;
    Action gesture = words[0] switch
    {
        "filter" => () => grid.SetFilter(words[1], Enum.Parse<FilterOperator>(words[2]), words[3]),
        "clear" => () => grid.ClearFilter(words[1]),
        "distinct" => () => popup = grid.OpenFilterPopup(words[1]),
        "edit" => () => error = grid.EditCell(grid.ItemsSource.Cast<object>().First(item => Cell(item, "CustomerID") == words[1]), words[2], words[3]),
        _ => null
    };
    if (gesture == null)
    {
        Console.WriteLine("Gestures: filter <Column> <Operator> <Value>, clear <Column>, distinct <Column>, edit <CustomerID> <Column> <Value>");
        continue;
    }

    dispatcher.BeginInvoke(gesture);
    dispatcher.RunUntilEmpty();
    Print(popup, error);
}

app.Close();

void Print(IEnumerable popup, string error)
{
    Console.WriteLine(string.Join("\t", grid.Columns.Select(column => column.UniqueName)));
    foreach (object item in grid.ItemsSource)
    {
        Console.WriteLine(string.Join("\t", grid.Columns.Select(column => Cell(item, column.UniqueName))));
    }

    if (popup != null)
    {
        Console.WriteLine("Filter values:");
        foreach (object value in popup)
        {
            Console.WriteLine("  " + (value ?? "(empty)"));
        }
    }

    if (error != null)
    {
        Console.WriteLine("Error: " + error);
    }

    Console.WriteLine();
}

static string Cell(object item, string columnName)
{
    return (string)item.GetType().GetProperty(columnName).GetValue(item);
}
