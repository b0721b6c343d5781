/*
 * Tests PortalApplication's static command and request routing with xUnit. Each test subscribes
 * recording handlers that capture what a host would receive. It then checks senders, command ids,
 * parameters and argument positions, and invokes the recorded callbacks by hand to play the host.
 * Because the state is static, the constructor resets it before every test and parallel runs are
 * disabled.
 */
using System;
using System.Collections.Generic;
using UFIDA.BI.Portal.Common;
using Xunit;

// PortalApplication is static state that every test shares.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UFIDA.BI.Portal.Common.Tests
{
    public class PortalApplicationTests
    {
        /// <summary>
        /// Each utility request as its message name and positional argument array, in arrival
        /// order.
        /// </summary>
        private readonly List<KeyValuePair<string, object[]>> requests = new List<KeyValuePair<string, object[]>>();
        /// <summary>
        /// Each delivered command with its sender, in arrival order.
        /// </summary>
        private readonly List<Tuple<object, PortalCommandArgs>> commands = new List<Tuple<object, PortalCommandArgs>>();

        /// <summary>
        /// xUnit builds a new instance for each test, so this Reset runs before every test and
        /// drops handlers left over from earlier ones.
        /// </summary>
        public PortalApplicationTests()
        {
            PortalApplication.Reset();
        }

        private void SubscribeHost()
        {
            PortalApplication.UtilMethodEvent += (message, args) => requests.Add(new KeyValuePair<string, object[]>(message, args));
            // OnCommand is a named method rather than a lambda so that the test can unsubscribe it
            // again with -=.
            PortalApplication.OnReceiveCommand += OnCommand;
        }

        private void OnCommand(object sender, PortalCommandArgs e)
        {
            commands.Add(Tuple.Create(sender, e));
        }

        [Fact]
        public void CommandsReachTheSubscribedHandlerUntilItIsRemoved()
        {
            SubscribeHost();
            object module = new object();

            PortalApplication.ExecuteCommand(module, "Refresh");
            var named = new PortalCommandArgs("Open");
            named.Parameters["DocumentId"] = "D1";
            PortalApplication.ExecuteCommand(module, named);
            named.Send(module);
            // The null argument still takes a slot, so the parameters become "0"="a", "1"=null and
            // "2"=3.
            PortalApplication.ExecuteCommand("Select", "a", null, 3);

            Assert.Equal(4, commands.Count);
            Assert.Same(module, commands[0].Item1);
            Assert.Equal("Refresh", commands[0].Item2.CommandId);
            Assert.Empty(commands[0].Item2.Parameters);
            Assert.Same(module, commands[1].Item1);
            Assert.Same(named, commands[1].Item2);
            Assert.Same(module, commands[2].Item1);
            Assert.Equal("D1", commands[2].Item2.Parameters["DocumentId"]);
            // The overload without a sender delivers null as the sender.
            Assert.Null(commands[3].Item1);
            Assert.Equal("Select", commands[3].Item2.CommandId);
            Assert.Equal(new Dictionary<string, object> { { "0", "a" }, { "1", null }, { "2", 3 } }, commands[3].Item2.Parameters);

            // A null command id and an empty one both throw ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => PortalApplication.ExecuteCommand(null, new object[0]));
            Assert.Throws<ArgumentNullException>(() => PortalApplication.ExecuteCommand("", 1));

            PortalApplication.OnReceiveCommand -= OnCommand;
            // After the handler is removed, the command is not recorded, and it raises no request
            // either.
            PortalApplication.ExecuteCommand(module, "Refresh");
            Assert.Equal(4, commands.Count);
            Assert.Empty(requests);
        }

        [Fact]
        public void AThrowingHandlerIsReportedAsAMessageBox()
        {
            SubscribeHost();
            // This second handler throws after the recording handler has been subscribed.
            PortalApplication.OnReceiveCommand += (sender, e) => { throw new InvalidOperationException("broken module"); };

            PortalApplication.ExecuteCommand("Refresh");

            // The failure arrives as exactly one ShowMessageBox request: its first argument
            // carries the exception message and its second names the command.
            var request = Assert.Single(requests);
            Assert.Equal("ShowMessageBox", request.Key);
            Assert.Contains("broken module", (string)request.Value[0]);
            Assert.Contains("Refresh", (string)request.Value[1]);
        }

        [Fact]
        public void ResetClearsSubscribersAndKeepsUserCodeAndContext()
        {
            Assert.Equal(string.Empty, PortalApplication.UserCode);
            PortalApplication.UserCode = "u01";
            PortalApplication.Context["Year"] = 2026;
            SubscribeHost();

            // Reset removes both subscriptions, so the following calls record nothing, while
            // UserCode and Context keep their values.
            PortalApplication.Reset();
            PortalApplication.ExecuteCommand("Refresh");
            PortalApplication.ShowStatusText("ready");

            Assert.Empty(commands);
            Assert.Empty(requests);
            Assert.Equal("u01", PortalApplication.UserCode);
            Assert.Equal(2026, PortalApplication.Context["Year"]);
        }

        [Fact]
        public void UtilityRequestsReachTheHostByNameWithPositionalArguments()
        {
            bool closed = false;
            Action onClosed = () => closed = true;
            bool? answer = null;
            Action<bool?> onConfirmed = value => answer = value;

            // No host is subscribed yet, so the request goes nowhere and the close callback is not
            // run.
            PortalApplication.ShowMessageBox("unheard", null, onClosed);
            Assert.False(closed);

            SubscribeHost();
            PortalApplication.ShowMessageBox("hello", null, onClosed);
            PortalApplication.ShowConfirm("sure?", "Confirm", onConfirmed);
            PortalApplication.ShowBusying("loading");
            PortalApplication.HideBusying();
            PortalApplication.ShowStatusText("ready");
            PortalApplication.ShowSubjectBar();
            PortalApplication.HideSubjectBar();

            Assert.Equal(new[] { "ShowMessageBox", "ShowConfirm", "ShowBusying", "HideBusying", "ShowStatusText", "ShowSubjectBar", "HideSubjectBar" },
                requests.ConvertAll(r => r.Key));
            // Arguments keep their order, including a null caption, and the callback is passed
            // through as the same delegate.
            Assert.Equal(new object[] { "hello", null, onClosed }, requests[0].Value);
            Assert.Equal(new object[] { "sure?", "Confirm", onConfirmed }, requests[1].Value);
            Assert.Equal(new object[] { "loading" }, requests[2].Value);
            Assert.Empty(requests[3].Value);
            Assert.Equal(new object[] { "ready" }, requests[4].Value);

            ((Action)requests[0].Value[2])();
            ((Action<bool?>)requests[1].Value[2])(true);
            // The callbacks run only because the test invokes them from the recorded arguments, as
            // a host would.
            Assert.True(closed);
            Assert.True(answer);
        }

        [Fact]
        public void SavingAndPublishingHandTheDocumentAndCallbackToTheHost()
        {
            SubscribeHost();
            var document = new PortalDocumentArgs("Report") { DocumentName = "Sales" };
            PortalDocumentArgs saved = null;
            bool published = false;

            PortalApplication.SavingDocument(document, result => saved = result);
            PortalApplication.PublishMobileDocument(document, () => published = true);

            Assert.Equal("OnSaving", requests[0].Key);
            Assert.Same(document, requests[0].Value[0]);
            // The host receives the very same document instance, so setting DocumentID here is
            // visible through the callback.
            var savedArgs = (PortalDocumentArgs)requests[0].Value[0];
            savedArgs.DocumentID = "D42";
            ((Action<PortalDocumentArgs>)requests[0].Value[1])(savedArgs);
            Assert.Equal("D42", saved.DocumentID);
            Assert.Equal("Report", saved.DocumentType);

            Assert.Equal("OnPublishMobil", requests[1].Key);
            Assert.Same(document, requests[1].Value[0]);
            ((Action)requests[1].Value[1])();
            Assert.True(published);

            // Assert.Throws requires exactly System.Exception, so an empty or null document type
            // must throw that base type, not a subclass.
            Assert.Throws<Exception>(() => new PortalDocumentArgs(""));
            Assert.Throws<Exception>(() => new PortalDocumentArgs(null));
        }
    }
}
