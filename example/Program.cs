/*
 * Demonstrates a portal and a module exchanging commands and utility requests through the static
 * PortalApplication, printing each step. Main first plays the portal: it sets the shared UserCode
 * and Context and subscribes handlers. It then plays the module, issuing commands and requests.
 * OnUtilMethod answers each request by its name and invokes the callback that arrives in the
 * argument array.
 */
using System;
using System.Linq;
using UFIDA.BI.Portal.Common;

namespace Example
{
    /// <summary>
    /// A portal and a module meeting through PortalApplication, printing a line for each thing that happens.
    /// </summary>
    class Program
    {
        static void Main()
        {
            // The portal: hands its settings on and answers the module's requests.
            PortalApplication.UserCode = "u01";
            PortalApplication.Context["Year"] = 2026;
            // The portal subscribes before the module makes any request; the tests show that a
            // request with no subscriber reaches no host, and its callback is never invoked.
            PortalApplication.UtilMethodEvent += OnUtilMethod;
            PortalApplication.OnReceiveCommand += (sender, e) =>
                Console.WriteLine("portal: command {0} {{{1}}}", e.CommandId,
                    string.Join(", ", e.Parameters.Select(p => p.Key + "=" + p.Value)));

            // The module: reads the settings and talks to the portal.
            Console.WriteLine("module: user code {0}, year {1}", PortalApplication.UserCode, PortalApplication.Context["Year"]);
            // With no sender, the parameters are keyed by position. This prints "portal: command
            // Select {0=A1, 1=42}".
            PortalApplication.ExecuteCommand("Select", "A1", 42);
            var open = new PortalCommandArgs("Open");
            open.Parameters["DocumentId"] = "D1";
            // Send delivers these named parameters with the given object as sender.
            open.Send(new object());
            PortalApplication.ShowConfirm("Close the report?", "Confirm", answer => Console.WriteLine("module: confirm answered {0}", answer));
            PortalApplication.ShowStatusText("Ready");

            var document = new PortalDocumentArgs("Report") { DocumentName = "Sales", DocumentKeywords = "sales, 2026" };
            // OnUtilMethod stamps "D42" on the document before calling back, so this prints
            // "module: saved as D42".
            PortalApplication.SavingDocument(document, saved => Console.WriteLine("module: saved as {0}", saved.DocumentID));
            PortalApplication.PublishMobileDocument(document, () => Console.WriteLine("module: published"));

            // Two mistakes that the library itself catches.
            try
            {
                // An empty document type makes the constructor throw, so only the message is
                // printed.
                new PortalDocumentArgs("");
            }
            catch (Exception ex)
            {
                Console.WriteLine("module: {0}", ex.Message);
            }
            // Per the tests, an exception from a command handler turns into a ShowMessageBox
            // request, which OnUtilMethod prints.
            PortalApplication.OnReceiveCommand += (sender, e) => { throw new InvalidOperationException("the module failed"); };
            PortalApplication.ExecuteCommand("Refresh");
        }

        static void OnUtilMethod(string message, params object[] args)
        {
            // Each string argument prints only its first line, so multi-line messages stay on one
            // output line; other arguments, such as callbacks, print through their ToString.
            Console.WriteLine("portal: {0} [{1}]", message, string.Join(", ", args.Select(a => (a as string)?.Split('\n')[0] ?? a)));
            // The callback's position depends on the request: ShowConfirm carries it third, while
            // OnSaving and OnPublishMobil carry it second.
            if (message == "ShowConfirm")
                ((Action<bool?>)args[2])(true);
            else if (message == "OnSaving")
            {
                var document = (PortalDocumentArgs)args[0];
                document.DocumentID = "D42";
                ((Action<PortalDocumentArgs>)args[1])(document);
            }
            else if (message == "OnPublishMobil")
                ((Action)args[1])();
        }
    }
}
