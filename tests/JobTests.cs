/*
 * Runs xUnit facts over the EvbeVel types, and each fact builds its own objects, so no state
 * carries from one test to the next. Most facts fill a bag and check how it adds, replaces, looks
 * up, removes and prints entries. Success is expected to return 0, a missing entry -80 and a null
 * bag -41. Addresses and application info are also parsed from delimited text. The queue facts
 * hold the queue's runner on ManualResetEvent gates, so the order in which items fire can be
 * asserted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using EvbeVel;
using Xunit;

namespace EvbeVel.Tests
{
	public class JobTests
	{
		#region Product codes
		[Fact]
		public void ProductCodesAreFiveCharactersAndDistinct()
		{
			// Reflection reads every public static field of ProductCodes; the cast throws if any
			// of them is not a string.
			List<string> codes = typeof(ProductCodes).GetFields(BindingFlags.Public | BindingFlags.Static)
				.Select(field => (string) field.GetValue(null)).ToList();
			Assert.NotEmpty(codes);
			Assert.All(codes, code => Assert.Equal(5, code.Length));
			// The distinct count matches the full count only when no two codes are the same.
			Assert.Equal(codes.Count, codes.Distinct().Count());
		}
		#endregion

		#region Groups
		[Fact]
		public void GroupBagFindsReplacesAndFilters()
		{
			SYNEVELGroupBag bag = new SYNEVELGroupBag();
			SYNEVELGroup first = new SYNEVELGroup(5);
			first.m_synevelGroupData.BrowserGroup = "browser";
			first.m_synevelGroupData.BrowserProperties = new SYNEVELPropertyBag();
			first.m_synevelGroupData.BrowserProperties["colour"] = "blue";
			// The first group is built from the number 5, and the other two from the strings "2"
			// and "6".
			bag.CCMAdd(first);
			bag.CCMAdd(new SYNEVELGroup("2"));
			bag.CCMAdd(new SYNEVELGroup("6"));

			// Starts as null and is filled through the ref argument when the lookup succeeds.
			SYNEVELGroupData data = null;
			Assert.Equal(0, bag.CCMGetBrowserGroupData("browser", ref data));
			// Same, not Equal: the bag is expected to hand back the group's own data object rather
			// than a copy.
			Assert.Same(first.m_synevelGroupData, data);
			Assert.Equal("blue", data.BrowserProperties["colour"]);

			SYNEVELGroup second = new SYNEVELGroup("5");
			second.m_synevelGroupData.AudioAddress = "239.0.0.5";
			// Adding a second group "5" replaces the first one and moves it to the end, so the
			// order becomes 2, 6, 5 rather than 5, 2, 6.
			bag.CCMAdd(second);
			Assert.Equal(new[] { "2", "6", "5" }, bag.m_list.Cast<SYNEVELGroup>().Select(g => g.m_sGroupID));
			Assert.Equal(0, bag.CCMGetGroupData("5", ref data));
			Assert.Equal("239.0.0.5", data.AudioAddress);

			// SYNEVELGetGroups is expected to leave out group "2" and keep the order of the rest.
			Assert.Equal(new[] { "6", "5" }, bag.SYNEVELGetGroups().m_list.Cast<SYNEVELGroup>().Select(g => g.m_sGroupID));
		}

		[Fact]
		public void GroupLookupsOfAbsentGroupsGiveMinus80AndKeepTheRef()
		{
			SYNEVELGroupBag bag = new SYNEVELGroupBag();
			bag.CCMAdd(new SYNEVELGroup("1"));
			SYNEVELGroupData kept = new SYNEVELGroupData();
			// A sentinel object, so the test can tell whether a failed lookup overwrites the ref
			// argument.
			SYNEVELGroupData data = kept;
			Assert.Equal(-80, bag.CCMGetGroupData("9", ref data));
			Assert.Equal(-80, bag.CCMGetBrowserGroupData("none", ref data));
			Assert.Same(kept, data);
		}
		#endregion

		#region Client addresses
		[Fact]
		public void ClientAddressParsesPrintsAndCompares()
		{
			// The trailing semicolon is accepted on parse and dropped on print, and the number
			// before the colon becomes the ID.
			SYNEVELClientAddress parsed = new SYNEVELClientAddress("12:LAB;");
			Assert.Equal("12:LAB", parsed.ToString());
			Assert.True(parsed.Equals(new SYNEVELClientAddress("LAB", 12)));
			Assert.True(parsed.Equals(new SYNEVELClientAddress(parsed)));
			Assert.False(parsed.Equals(new SYNEVELClientAddress("LAB", 13)));
			Assert.False(parsed.Equals(new SYNEVELClientAddress("HALL", 12)));
			MySYNEVELClientAddress mine = new MySYNEVELClientAddress(parsed);
			Assert.Equal("12:LAB", mine.ToString());
			// The subclass copy prints the same text, yet Equals is expected to be false, so
			// equality depends on more than ID and name.
			Assert.False(parsed.Equals(mine));
		}

		[Fact]
		public void ClientAddressWithNonNumberIdThrows()
		{
			Assert.Throws<FormatException>(() => new SYNEVELClientAddress("x:LAB"));
		}
		#endregion

		#region Address bags
		[Fact]
		public void AddressBagAddsReplacesInPlaceAndPrints()
		{
			SYNEVELAddressBag bag = new SYNEVELAddressBag();
			// Entries can be added from "id:name" text, from a name and ID, or from an address
			// object.
			bag.CCMAdd("1:A");
			bag.CCMAdd("B", 2);
			SYNEVELClientAddress again = new SYNEVELClientAddress("A", 1);
			again.m_pInfo = new SYNEVELClientInfo();
			bag.CCMAdd(again);
			Assert.Equal("1:A;2:B", bag.CCMToString());
			// Re-adding 1:A keeps its first position, but the entry there now carries the new
			// object's info.
			Assert.Same(again.m_pInfo, bag.m_list[0].m_pInfo);

			SYNEVELAddressBag copy = new SYNEVELAddressBag(bag);
			Assert.Equal("1:A;2:B", copy.CCMToString());
			Assert.Equal(0, copy.CCMRemove(new SYNEVELClientAddress("A", 1)));
			Assert.Equal("2:B", copy.CCMToString());
			copy.CCMClear();
			Assert.Empty(copy.m_list);

			// Groups can be added as a string or as a group object; CCMToStringGrp joins their IDs
			// with semicolons into the ref string.
			bag.CCMAddGroup("7");
			bag.CCMAdd(new SYNEVELGroup(9));
			string groups = "";
			bag.CCMToStringGrp(ref groups);
			Assert.Equal("7;9", groups);

			// Dispose is expected to empty the list.
			bag.Dispose();
			Assert.Empty(bag.m_list);
		}

		[Fact]
		public void AddressBagErrorReturns()
		{
			SYNEVELAddressBag bag = new SYNEVELAddressBag();
			bag.CCMAdd("1:A");
			Assert.Equal(-41, bag.CCMAdd((SYNEVELAddressBag) null));
			// Same name with a different ID counts as absent and gives -80.
			Assert.Equal(-80, bag.CCMRemove(new SYNEVELClientAddress("A", 2)));
			// The name-and-ID overload returns 0 even though B/1 is not present, and the bag is
			// left unchanged.
			Assert.Equal(0, bag.CCMRemove("B", 1));
			Assert.Equal("1:A", bag.CCMToString());

			// Text with no colon is read as an ID with an empty name, so "5" prints as "5:", and
			// adding it twice keeps one entry.
			bag.CCMAdd("5");
			bag.CCMAdd("5");
			Assert.Equal("1:A;5:", bag.CCMToString());
			Assert.False(new SYNEVELClientAddress("A", 5).Equals(new SYNEVELClientAddress("5")));
		}
		#endregion

		#region Application info
		[Fact]
		public void ApplicationInfoParsesItsText()
		{
			// The markers split the text in order: window text before ¤|¤, application name before
			// #|#, window handle before &|&, and the PID after it, parsed as a number.
			SYNEVELApplicationInfo info = new SYNEVELApplicationInfo("Doc¤|¤Edit#|#42&|&7");
			Assert.Equal("Doc", info.m_strWindowText);
			Assert.Equal("Edit", info.m_strApplicationName);
			Assert.Equal("42", info.m_strWindowHandle);
			Assert.Equal(7, info.m_iPID);

			// With no markers, the whole text becomes the application name and the other text
			// fields stay null.
			SYNEVELApplicationInfo plain = new SYNEVELApplicationInfo("Edit");
			Assert.Equal("Edit", plain.m_strApplicationName);
			Assert.Null(plain.m_strWindowText);
			Assert.Null(plain.m_strWindowHandle);
		}

		[Fact]
		public void ApplicationInfoBagReplacesRemovesAndFinds()
		{
			SYNEVELApplicationInfoBag bag = new SYNEVELApplicationInfoBag();
			bag.CCMAdd("Doc¤|¤Edit#|#42&|&7");
			// The arguments go in the order application name, window text, handle, as the lookups
			// below confirm.
			bag.CCMAdd(new SYNEVELApplicationInfo("Edit", "Sheet", "43"));
			SYNEVELApplicationInfo again = new SYNEVELApplicationInfo("Edit", "Doc", "42");
			// It matches the first entry on all three fields, so it takes index 0 and the count
			// stays at 2.
			bag.CCMAdd(again);
			Assert.Equal(2, bag.m_list.Count);
			Assert.Same(again, bag.m_list[0]);

			Assert.Same(again, bag.CCMGetItemByAppName("Edit"));
			Assert.Equal("43", bag.CCMGetItemByWindowText("Sheet").m_strWindowHandle);
			Assert.Equal("Sheet", bag.CCMGetItemByWindowHandle("43").m_strWindowText);
			Assert.Null(bag.CCMGetItemByAppName("Paint"));
			Assert.Null(bag.CCMGetItemByWindowText("None"));
			Assert.Null(bag.CCMGetItemByWindowHandle("99"));

			// Only the handle differs, which is enough for removal to report -80.
			Assert.Equal(-80, bag.CCMRemove(new SYNEVELApplicationInfo("Edit", "Doc", "99")));
			// The text overload returns 0 even though nothing matches.
			Assert.Equal(0, bag.CCMRemove("None¤|¤Edit#|#99&|&1"));
			Assert.Equal(0, bag.CCMRemove(new SYNEVELApplicationInfo("Edit", "Doc", "42")));
			Assert.Single(bag.m_list);

			// After the removal one entry is left, and the count only reaches 2, so the second
			// bare "Paint" replaces the first.
			bag.CCMAdd("Paint");
			bag.CCMAdd("Paint");
			Assert.Equal(2, bag.m_list.Count);
		}
		#endregion

		#region Application list
		[Fact]
		public void ApplicationListFollowsNameOrder()
		{
			SYNEVELApplicationList list = new SYNEVELApplicationList();
			// Entries are inserted out of name order; both accessors are expected to follow
			// alphabetical order by application name.
			list.Add("Writer", "Report");
			list.Add("Browser", "Home page");
			Assert.Equal("Browser", list.get_AppName(0));
			Assert.Equal("Home page", list[0]);
			Assert.Equal("Writer", list.get_AppName(1));
			Assert.Equal("Report", list[1]);
		}
		#endregion

		#region Streamer server tables
		[Fact]
		public void StreamerServerFindsTablesByProperty()
		{
			StreamerServer server = new StreamerServer();
			Hashtable radio = new Hashtable();
			radio[Streamer.Properties.Id] = "1";
			radio[Streamer.Properties.Source] = "radio";
			Hashtable camera = new Hashtable();
			camera[Streamer.Properties.Id] = "2";
			camera[Streamer.Properties.Source] = "camera";
			Hashtable file = new Hashtable();
			file[Streamer.Properties.File] = "lesson.mp3";
			file[Streamer.Properties.Size] = "1024";
			server.Streams = new[] { radio, camera };
			server.Files = new[] { file };

			// Lookups return the stored Hashtable itself, matched on the value of the given key,
			// or null when none matches.
			Assert.Same(camera, server.GetStreamByProperty(Streamer.Properties.Source, "camera"));
			Assert.Same(file, server.GetFileByProperty(Streamer.Properties.File, "lesson.mp3"));
			Assert.Null(server.GetStreamByProperty(Streamer.Properties.Source, "phone"));
		}
		#endregion

		#region Stream records
		[Fact]
		public void StreamRecordsPrintAndServersSortByName()
		{
			SYNEVELStreamFile file = new SYNEVELStreamFile();
			file.szFilename = "lesson.mp3";
			file.szfileSize = "1024";
			Assert.Equal("lesson.mp3 : 1024", file.ToString());

			SYNEVELStreamStatus status = new SYNEVELStreamStatus();
			status.szId = "3";
			status.szSource = "radio";
			status.szFile = "lesson.mp3";
			Assert.Equal("3:radio:lesson.mp3", status.ToString());

			SYNEVELStreamServer beta = new SYNEVELStreamServer();
			beta.name = "beta";
			SYNEVELStreamServer alpha = new SYNEVELStreamServer();
			alpha.name = "alpha";
			SYNEVELStreamServer[] servers = { beta, alpha };
			// Array.Sort relies on the servers' CompareTo, which orders them by name.
			Array.Sort(servers);
			Assert.Equal(new[] { alpha, beta }, servers);
			// Comparing against anything other than a server, here a string, is expected to throw.
			Assert.Throws<ArgumentException>(() => alpha.CompareTo("beta"));
		}
		#endregion

		#region Connection events
		[Fact]
		public void ConnectionHandlerReceivesSenderAndStatus()
		{
			object seenSender = null;
			// Starts at Disconnected, so the later assertion proves the handler changed it.
			ConnectionStatus seenStatus = ConnectionStatus.Disconnected;
			ConnectionEventArgs.ConnectionEventDelegate handler = (sender, e) =>
			{
				seenSender = sender;
				seenStatus = e.ConnectionStatus;
			};
			handler(this, new ConnectionEventArgs(ConnectionStatus.Connected));
			Assert.Same(this, seenSender);
			Assert.Equal(ConnectionStatus.Connected, seenStatus);
		}
		#endregion

		#region Async delegate queue
		[Fact]
		public void QueueFiresInOrderOnTopFirstAndSurvivesAThrow()
		{
			List<string> fired = new List<string>();
			ManualResetEvent gate = new ManualResetEvent(false);
			ManualResetEvent done = new ManualResetEvent(false);
			Action<string> record = name => { lock (fired) { fired.Add(name); } };
			using (AsyncDelegateQueue queue = new AsyncDelegateQueue("test"))
			{
				// The first item blocks the runner until the gate opens, so every following item
				// is queued before any of them runs.
				queue.Queue(new Action(() => gate.WaitOne()));
				queue.Queue(record, "a");
				// The test expects "b" to fire after this throw, so one failing item does not stop
				// the queue.
				queue.Queue(new Action(() => throw new InvalidOperationException()));
				queue.Queue(record, "b");
				queue.QueueOnTop(record, "c");
				// QueueOnTop puts an item in front of all waiting items, so "d", queued last,
				// fires before "c", which fires before "a" and "b".
				queue.QueueOnTop(record, "d");
				// Queued last, this signals that every earlier item has been handled.
				queue.Queue(new Action(() => done.Set()));
				gate.Set();
				Assert.True(done.WaitOne(5000));
			}
			Assert.Equal(new[] { "d", "c", "a", "b" }, fired);
		}

		[Fact]
		public void QueueFiresNothingAfterDispose()
		{
			bool fired = false;
			ManualResetEvent used = new ManualResetEvent(false);
			AsyncDelegateQueue queue = new AsyncDelegateQueue("disposed");
			queue.Queue(new Action(() => used.Set()));
			// Waits until the queue has shown it runs items, so the later silence is due to
			// Dispose.
			Assert.True(used.WaitOne(5000));
			queue.Dispose();
			queue.Queue(new Action(() => fired = true));
			// This only waits a fixed 300 ms for an item that should never fire.
			Thread.Sleep(300);
			Assert.False(fired);
		}
		#endregion
	}
}
