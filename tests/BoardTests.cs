/*
 * These xUnit tests drive Board through its private members by reflection. The constructor
 * rebuilds a fresh board for each test, and Dispose releases it afterwards. Call, Get and Set
 * reach the private methods and fields. Click and Press raise the form's own input handlers. Owned
 * and Own read and write which player holds each node.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace XsandOs.Tests
{
	/// <summary>
	/// Each test builds the board as Board_Load and StartGame do, then carries on from behind
	/// StartGame's July-to-December check, with X to move and O played by the computer.
	/// </summary>
	public class BoardTests : IDisposable
	{
		/// <summary>
		/// Only private instance members match, so static members can't be reached through these
		/// helpers.
		/// </summary>
		const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
		readonly Board board = new Board();

		public BoardTests() {
			Call("GetCalcs");
			// The board's nodes go into this 25 by 25 array before BuildArrayofNodes fills it. The
			// resize test reaches Dim 23, which still fits.
			Set("Nodez", new Nodes [25,25]);
			Call("BuildArrayofNodes");
			Set("_bXTurn", true);
			Call("SetHeaderInfo");
			Call("SetTitle");
			Set("_nLastWidth", board.Width);
			Set("_nLastHeight", board.Height);
			Call("RebuildBoard");
			Set("_bOisComputer", true);
		}

		/// <summary>
		/// xUnit creates a new instance for every test, so each form is disposed once.
		/// </summary>
		public void Dispose() {
			board.Dispose();
		}

		object Call(string sName, params object [] args) {
			// The overload is chosen from the runtime types of args, so a null argument throws
			// inside the lambda before any lookup.
			return typeof(Board).GetMethod(sName, Private, null, Array.ConvertAll(args, a => a.GetType()), null).Invoke(board, args);
		}
		object Get(string sName) {
			return typeof(Board).GetField(sName, Private).GetValue(board);
		}
		void Set(string sName, object value) {
			typeof(Board).GetField(sName, Private).SetValue(board, value);
		}
		Nodes [,] Nodez { get { return (Nodes [,]) Get("Nodez"); } }
		int Dim { get { return (int) Get("Dim"); } }
		Hashtable LastMoves { get { return (Hashtable) Get("LastMoves"); } }

		/// <summary>
		/// Puts the pointer over node (x,y) and raises the form's MouseDown, which reads
		/// Control.MousePosition.
		/// </summary>
		void Click(int x, int y) {
			Point pt = Nodez [x,y].NodePos;
			// This moves the real system pointer, so the tests need an interactive desktop
			// session.
			Cursor.Position = new System.Drawing.Point(board.Left + pt.ptX, board.Top + 35 + pt.ptY);
			Call("Board_MouseDown", board, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
		}
		void Press(Keys key) {
			Call("Board_KeyDown", board, new KeyEventArgs(key));
		}
		int Owned(string sWho) {
			int n = 0;
			// The loop walks every element of the array. The null check skips nodes that were
			// never built.
			foreach (Nodes node in Nodez) {
				if (node != null && node.NodePos.ptWho == sWho) {
					n++;
				}
			}
			return n;
		}
		/// <summary>
		/// Coordinates arrive as flat x,y pairs: Own("X", 1,1, 1,3) sets (1,1) and (1,3).
		/// </summary>
		void Own(string sWho, params int [] xy) {
			for (int i = 0; i < xy.Length; i += 2) {
				Nodez [xy [i],xy [i+1]].NodePos.ptWho = sWho;
			}
		}

		[Fact]
		public void StartShowsTheIconBackgroundAndTypedBoard() {
			Assert.NotNull(board.Icon);
			Assert.NotNull(board.BackgroundImage);
			Assert.Equal("X's Turn", ((Label) Get("tbWhoseTurn")).Text);
			Assert.Equal(9, Dim);
			Assert.Equal("B", Nodez [0,0].NodeType);
			Assert.Equal("B", Nodez [Dim-1,4].NodeType);
			Assert.Equal("I", Nodez [3,5].NodeType);
			Assert.Equal("X", Nodez [1,Dim-1].NodeType);
			Assert.Equal("O", Nodez [Dim-1,1].NodeType);
		}

		[Fact]
		public void HumansMoveOwnsTheIntersectionAndTheComputerAnswers() {
			// Two clicks on X's nodes two cells apart claim the node between them, here (1,1). The
			// computer then answers as O.
			Click(1,0);
			Click(1,2);
			Assert.Equal("X", Nodez [1,1].NodePos.ptWho);
			Assert.Equal(1, Owned("X"));
			Assert.Equal(1, Owned("O"));
			Assert.Equal(2, LastMoves.Count);
			Assert.Equal(1, ((Point) LastMoves [0]).ptY);
			Assert.True((bool) Get("_bXTurn"));
		}

		[Fact]
		public void ComputersMoveTakesOneIntersectionAndBlocksAnAlmostFullPath() {
			Call("ComputersMove", "O");
			Assert.Equal(1, Owned("O"));
			Assert.Single(LastMoves);

			Call("UnDoLastMove");
			// X holds column 1 except (1,7), so the computer's only block is (1,7).
			Own("X", 1,1, 1,3, 1,5);
			Call("ComputersMove", "O");
			Assert.Equal("O", Nodez [1,7].NodePos.ptWho);
		}

		[Fact]
		public void WinRuleNeedsAFullEdgeToEdgeChain() {
			Own("X", 1,1, 1,3, 1,5);
			// A nonzero result means the chain is still incomplete. Zero means it runs from end to
			// end.
			Assert.NotEqual(0, Call("FindBestPath", "X", Dim));
			Own("X", 1,7);
			Assert.Equal(0, Call("FindBestPath", "X", Dim));

			// Clearing (1,1) breaks X's column, so O's row 1 can use that shared node to complete
			// its own chain.
			Own("", 1,1);
			Own("O", 3,1, 5,1, 7,1);
			Assert.NotEqual(0, Call("FindBestPath", "O", Dim));
			Own("O", 1,1);
			Assert.Equal(0, Call("FindBestPath", "O", Dim));
		}

		[Fact]
		public void UndoFreesTheLastSegmentAndGivesBackTheTurn() {
			Click(1,0);
			Click(1,2);
			Point ptLast = (Point) LastMoves [1];
			Press(Keys.F4);
			// Indexing a Hashtable with a missing key returns null, so this shows key 1 was
			// removed.
			Assert.Null(LastMoves [1]);
			Assert.Single(LastMoves);
			Assert.Equal("", Nodez [ptLast.ptX,ptLast.ptY].NodePos.ptWho);
			Assert.False((bool) Get("_bXTurn"));
			Press(Keys.F4);
			Assert.Empty(LastMoves);
			Assert.Equal("", Nodez [1,1].NodePos.ptWho);
			Assert.True((bool) Get("_bXTurn"));
		}

		[Fact]
		public void LogicKeysNeedF8AndShowEdgeToEdgeRoutes() {
			// Before F8, F12 changes nothing.
			Press(Keys.F12);
			Assert.False((bool) Get("_bXisComputer"));
			Press(Keys.F8);
			Press(Keys.F12);
			Assert.True((bool) Get("_bXisComputer"));

			Press(Keys.F9);
			Point [] aRoute = (Point []) Get("BestPoints");
			// F9's route runs across x from 0 to Dim-1. F10's runs across y.
			Assert.InRange(aRoute.Length, 1, 89);
			Assert.Equal(0, aRoute [0].ptX);
			Assert.Equal(Dim-1, aRoute [aRoute.Length-1].ptX);
			Press(Keys.F10);
			aRoute = (Point []) Get("BestPoints");
			Assert.InRange(aRoute.Length, 1, 89);
			Assert.Equal(0, aRoute [0].ptY);
			Assert.Equal(Dim-1, aRoute [aRoute.Length-1].ptY);
		}

		[Fact]
		public void ResizeKeepsTheWindowSquareWithAnOddDim() {
			board.Height = 507;
			// The width follows the height 22 pixels lower (507 becomes 485), and a width of 600
			// sets the height to 622.
			Assert.Equal(485, board.Width);
			Assert.Equal(9, Dim);
			board.Height = 540;
			Assert.Equal(9, Dim);
			board.Width = 600;
			Assert.Equal(622, board.Height);
			Assert.Equal(11, Dim);
			board.Height = 1500;	// a large monitor
			Call("RebuildBoard");
			Assert.Equal(23, Dim);
		}

		[Fact]
		public void HarmlessMistakesChangeNoOwnershipOrHistory() {
			Click(0,1);	// O's mark on X's turn
			// A ptX of -1 means no first click was recorded.
			Assert.Equal(-1, ((Point) Get("_LastHit")).ptX);
			Click(1,0);
			Click(1,0);	// the same node twice
			Click(3,2);	// not two cells apart
			Click(5,0);
			Click(3,0);	// along the top border
			Click(7,0);
			Own("X", 7,1);
			Click(7,2);	// the intersection is already owned
			// Only the preset (7,1) belongs to X, so none of the clicks moved anything.
			Assert.Equal(1, Owned("X"));
			Assert.Equal(0, Owned("O"));
			Assert.Empty(LastMoves);
		}
	}
}
