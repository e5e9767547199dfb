/*
 * Tests HostBridge, which turns a page's synchronous MgExchange and MgCommand calls into
 * MessageExchange and Command events and returns the Result the handler set once the event's
 * deferral is completed. A handler may complete the deferral at once or later on another thread.
 * The call must still return when made from a thread whose synchronization context never runs
 * posted work. With no handler attached the reply is empty text. The last test routes exchanges
 * into BubbleExchanger and checks that its methods reach BubbleManager's static events.
 */
using System.Threading.Tasks;
using SeldaLor.Bridge;
using SeldaLor.Bubble;
using Xunit;

namespace SeldaLor.Tests
{
    public class BridgeTests
    {
        [Fact]
        public void ExchangeReachesTheHandlerAndItsResultComesBack()
        {
            var bridge = new HostBridge();
            bridge.MessageExchange += (sender, e) =>
            {
                e.Result = e.Method + ":" + e.Param;
                e.Deferral.Complete();
            };

            // Without a second argument the handler gets no parameter text; whether Param is then
            // null or empty, the concatenation gives "getInfo:".
            Assert.Equal("getInfo:42", bridge.MgExchange("getInfo", "42"));
            Assert.Equal("getInfo:", bridge.MgExchange("getInfo"));
        }

        [Fact]
        public void CommandWaitsForADeferralCompletedLater()
        {
            var bridge = new HostBridge();
            bridge.Command += (sender, e) =>
            {
                // The deferral is taken before the handler returns, and the task completes it 50
                // ms later, so MgCommand has to wait for that completion instead of returning as
                // soon as the handler does.
                var deferral = e.Deferral;
                Task.Run(async () =>
                {
                    await Task.Delay(50);
                    e.Result = "done " + e.CommandJson;
                    deferral.Complete();
                });
            };

            Assert.Equal("done {\"a\":1}", bridge.MgCommand("{\"a\":1}"));
        }

        /// <summary>
        /// Post drops whatever is scheduled onto this context. A bridge that waited for such a
        /// continuation would never return, and the Join below would time out.
        /// </summary>
        private sealed class BlockedUiContext : System.Threading.SynchronizationContext
        {
            // Like a UI thread that is blocked in the call: what is posted to it never runs.
            public override void Post(System.Threading.SendOrPostCallback d, object state)
            {
            }
        }

        [Fact]
        public void CallsFromAUiThreadReturnWhenTheDeferralIsCompletedOnAnother()
        {
            var bridge = new HostBridge();
            bridge.MessageExchange += (sender, e) =>
            {
                var deferral = e.Deferral;
                Task.Run(async () => { await Task.Delay(50); e.Result = "info"; deferral.Complete(); });
            };
            bridge.Command += (sender, e) =>
            {
                var deferral = e.Deferral;
                Task.Run(async () => { await Task.Delay(50); e.Result = "done"; deferral.Complete(); });
            };
            string exchanged = null, commanded = null;
            var ui = new System.Threading.Thread(() =>
            {
                // Set on this thread only, so just the two bridge calls below run under the
                // blocked context.
                System.Threading.SynchronizationContext.SetSynchronizationContext(new BlockedUiContext());
                exchanged = bridge.MgExchange("getInfo");
                commanded = bridge.MgCommand("{}");
            }) { IsBackground = true };
            ui.Start();

            // Join allows 5000 ms; false means a call stayed blocked, and the test fails instead
            // of hanging.
            Assert.True(ui.Join(5000));
            Assert.Equal("info", exchanged);
            Assert.Equal("done", commanded);
        }

        [Fact]
        public void WithoutAHandlerTheReplyIsEmpty()
        {
            var bridge = new HostBridge();
            // No handler is attached to either event, so both calls return at once with empty
            // text.
            Assert.Equal(string.Empty, bridge.MgExchange("x", "y"));
            Assert.Equal(string.Empty, bridge.MgCommand("{}"));
        }

        [Fact]
        public void BubblePageCallsReachTheirHooks()
        {
            var closed = false;
            string installed = null, points = null;
            System.EventHandler<string> onInstalled = (sender, pfn) => installed = pfn;
            System.EventHandler<string> onPoints = (sender, value) => points = value;
            // BubbleManager's events are static and shared by the whole process. These handlers
            // are removed at the end, before the last two asserts, so those asserts failing does
            // not leave them attached.
            BubbleManager.BubbleIntegralWallRewardsChanged += onInstalled;
            BubbleManager.BubbleIntegralWallFirePwChangeEvents += onPoints;
            var bridge = new HostBridge();
            bridge.MessageExchange += (sender, e) =>
            {
                e.Result = new BubbleExchanger { CloseWindowAction = () => closed = true }.MgExchange(e.Method, e.Param);
                e.Deferral.Complete();
            };

            // closeWindow runs the exchanger's CloseWindowAction and answers "1".
            Assert.Equal("1", bridge.MgExchange("closeWindow"));
            Assert.True(closed);
            // paySuccess, and a thirdLoginStatus whose parameter is not JSON, both answer with
            // empty text instead of throwing.
            Assert.Equal(string.Empty, bridge.MgExchange("paySuccess"));
            Assert.Equal(string.Empty, bridge.MgExchange("thirdLoginStatus", "not json"));

            // The package family name and the points value must reach the two static events
            // unchanged.
            Assert.Equal("1", bridge.MgExchange("integralWallInstalled", "Game.Family_abc"));
            Assert.Equal("1", bridge.MgExchange("integralWallPwChanged", "120"));
            BubbleManager.BubbleIntegralWallRewardsChanged -= onInstalled;
            BubbleManager.BubbleIntegralWallFirePwChangeEvents -= onPoints;
            Assert.Equal("Game.Family_abc", installed);
            Assert.Equal("120", points);
        }
    }
}
