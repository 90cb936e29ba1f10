/*
 * Runs the client page against a real domain service host on a free local port and checks loading,
 * server-side filtering, the filter popup, cell validation and the app's error report. Open starts
 * the app and drains the dispatcher, and Play queues a grid gesture on that dispatcher and drains
 * it again, so each assertion sees the finished reload. Errors are read from standard error, which
 * the constructor redirects.
 */
extern alias server;

using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Web.DomainServices;
using System.Windows;
using SilverlightApplication1;
using SilverlightApplication1.Web;
using Telerik.Windows.Data;
using Xunit;
using ServerCustomer = server::SilverlightApplication1.Web.Customer;

// One class: the stand-ins hold statics (Application.Current, the dispatcher), so the tests run one at a time.
public sealed class CustomerGridTests : IDisposable
{
    /// <summary>
    /// The expected rows come straight from the server assembly's service, not over HTTP, so they
    /// do not depend on the client.
    /// </summary>
    private static readonly ServerCustomer[] AppData = new server::SilverlightApplication1.Web.NorthwindDomainService().GetCustomers().ToArray();
    private readonly string address = "http://localhost:" + FreePort() + "/";
    private readonly DomainServiceHost host;
    private readonly StringWriter errors = new StringWriter();

    public CustomerGridTests()
    {
        this.host = new DomainServiceHost(this.address);
        // This redirects standard error for the whole process; the tests read the app's
        // unhandled-error report from this writer.
        Console.SetError(this.errors);
    }

    public void Dispose()
    {
        // xUnit builds a new instance per test and disposes it afterwards, so each test gets its
        // own host on its own port.
        this.host.Dispose();
    }

    [Fact]
    public void GridShowsTheCustomersOfAppData()
    {
        MainPage page = Open(this.address);

        string[] names = typeof(ServerCustomer).GetProperties().Select(property => property.Name).ToArray();
        // Each row is compared as its server property values joined with "|", in order, so the
        // client Customer must expose the same property names and the items must arrive in the
        // server's order.
        Assert.Equal(AppData.Select(customer => Row(customer, names)), page.RadGridView1.ItemsSource.Cast<object>().Select(customer => Row(customer, names)));
        Assert.Equal(10, AppData.Length);
        Assert.Same(page.DomainDataSource1.Data, page.RadGridView1.ItemsSource);
        Assert.Same(page.DomainDataSource1.Data, page.DataPager1.Source);
    }

    [Fact]
    public void FailedLoadIsReportedThroughTheAppsHandler()
    {
        // Nothing listens on this fresh port, so the load fails.
        MainPage page = Open("http://localhost:" + FreePort() + "/");

        Assert.Empty(page.RadGridView1.ItemsSource);
        Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application ", this.errors.ToString());
    }

    [Fact]
    public void ColumnFiltersAreAppliedOnTheServerTogether()
    {
        MainPage page = Open(this.address);

        Play(() => page.RadGridView1.SetFilter("Country", FilterOperator.IsEqualTo, "Germany"));
        // Germany matches ALFKI and BLAUS. Setting Country again replaces its descriptor, which is
        // why a single descriptor remains after the next step.
        Assert.Equal(["ALFKI", "BLAUS"], Ids(page));
        Assert.Equal(System.Windows.Data.FilterOperator.IsEqualTo, Assert.Single(page.DomainDataSource1.FilterDescriptors).Operator);

        Play(() => page.RadGridView1.SetFilter("Country", FilterOperator.StartsWith, "m"));
        Assert.Equal(["ANATR", "ANTON"], Ids(page));
        Assert.Equal(System.Windows.Data.FilterOperator.StartsWith, Assert.Single(page.DomainDataSource1.FilterDescriptors).Operator);

        Play(() => page.RadGridView1.SetFilter("CompanyName", FilterOperator.Contains, "taquer"));
        // The CompanyName filter is combined with the Country filter, leaving only ANTON of the
        // two StartsWith "m" rows.
        Assert.Equal(["ANTON"], Ids(page));

        Play(() => page.RadGridView1.ClearFilter("Country"));
        Assert.Equal(["ANTON"], Ids(page));
        // Clearing Country leaves only the CompanyName descriptor, and the result stays ANTON.
        Assert.Equal("CompanyName", Assert.Single(page.DomainDataSource1.FilterDescriptors).PropertyPath);
    }

    [Fact]
    public void OperatorWithoutRiaCounterpartIsReportedAndThePageGoesOn()
    {
        MainPage page = Open(this.address);

        // DoesNotContain is expected to be reported as an unhandled error and to add no
        // descriptor, and the next filter must still work.
        Play(() => page.RadGridView1.SetFilter("Country", FilterOperator.DoesNotContain, "x"));
        Assert.Contains("Unhandled Error in Silverlight Application", this.errors.ToString());
        Assert.Empty(page.DomainDataSource1.FilterDescriptors);

        Play(() => page.RadGridView1.SetFilter("Country", FilterOperator.IsEqualTo, "UK"));
        Assert.Equal(["AROUT"], Ids(page));
    }

    [Fact]
    public void ServerFiltersCompareAsTextIgnoringCase()
    {
        // These queries skip the client and send $filter to the service directly; "london, MADRID"
        // is a comma list matched regardless of case.
        Assert.Equal(["AROUT", "BOLID"], this.Query("City IsContainedIn london, MADRID"));
        Assert.Equal(["BLONP", "BOTTM"], this.Query("City IsGreaterThanOrEqualTo s"));
        Assert.Empty(this.Query("Region IsNotEqualTo BC"));
    }

    [Fact]
    public void FilterPopupListsAColumnsDistinctValues()
    {
        MainPage page = Open(this.address);

        IEnumerable countries = null;
        Play(() => countries = page.RadGridView1.OpenFilterPopup("Country"));
        // The popup is expected to list each distinct value once, in ascending order.
        Assert.Equal(AppData.Select(customer => customer.Country).Distinct().Order(), countries.Cast<string>());

        IEnumerable cities = null;
        Play(() => cities = page.RadGridView1.OpenFilterPopup("City"));
        Assert.Equal(AppData.Select(customer => customer.City).Distinct().Order(), cities.Cast<string>());
    }

    [Fact]
    public void EditedCellIsCheckedAgainstItsLength()
    {
        MainPage page = Open(this.address);
        Customer alfki = page.RadGridView1.ItemsSource.Cast<Customer>().First(customer => customer.CustomerID == "ALFKI");
        List<string> changed = new List<string>();
        alfki.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

        string error = null;
        Play(() => error = page.RadGridView1.EditCell(alfki, "City", "Hamburg"));
        Assert.Null(error);
        // Only City raises PropertyChanged for a valid edit.
        Assert.Equal(["City"], changed);

        Play(() => error = page.RadGridView1.EditCell(alfki, "City", "Muenchengladbach"));
        // "Muenchengladbach" has 16 characters, one over the limit of 15; the grid returns the
        // validation message, and the property keeps "Hamburg".
        Assert.Contains("maximum length of 15", error);
        Assert.Equal("Hamburg", alfki.City);

        // A reload keeps the customer that is already loaded.
        Play(() => page.RadGridView1.SetFilter("Country", FilterOperator.IsEqualTo, "Germany"));
        // ALFKI is the first Germany row, so the edited instance must be reused by the reload
        // rather than replaced.
        Assert.Same(alfki, page.RadGridView1.ItemsSource.Cast<Customer>().First());
    }

    [Fact]
    public void WebContextOfAppXamlIsCurrent()
    {
        Open(this.address);

        Assert.Same(Assert.Single(Application.Current.ApplicationLifetimeObjects), WebContext.Current);
    }

    private static MainPage Open(string address)
    {
        Application.Start<App>(new Uri(address));
        // Draining the dispatcher lets the initial load finish before the page is returned.
        Deployment.Current.Dispatcher.RunUntilEmpty();
        return (MainPage)Application.Current.RootVisual;
    }

    private static void Play(Action gesture)
    {
        Deployment.Current.Dispatcher.BeginInvoke(gesture);
        Deployment.Current.Dispatcher.RunUntilEmpty();
    }

    private static string[] Ids(MainPage page)
    {
        return page.RadGridView1.ItemsSource.Cast<Customer>().Select(customer => customer.CustomerID).ToArray();
    }

    private static string Row(object customer, string[] names)
    {
        // A null property value joins as an empty string.
        return string.Join("|", names.Select(name => customer.GetType().GetProperty(name).GetValue(customer)));
    }

    private string[] Query(string filter)
    {
        using HttpClient client = new HttpClient();
        // Result blocks until the whole response stream is available.
        Stream body = client.GetStreamAsync(this.address + "SilverlightApplication1-Web-NorthwindDomainService.svc/GetCustomers?$filter=" + Uri.EscapeDataString(filter)).Result;
        return ((ServerCustomer[])new DataContractSerializer(typeof(ServerCustomer[])).ReadObject(body)).Select(customer => customer.CustomerID).ToArray();
    }

    private static int FreePort()
    {
        // Port 0 lets the system choose a free port; the listener is stopped so that the host can
        // bind it.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
