// Stand-in for the web server (IIS) that hosts SilverlightApplication1.Web: serves its domain services on the
// prefix given, such as http://localhost:5000/, until it is stopped.
using System.Web.DomainServices;

using DomainServiceHost host = new DomainServiceHost(args[0]);
Console.WriteLine("Serving " + args[0] + " until stopped.");
Thread.Sleep(Timeout.Infinite);
