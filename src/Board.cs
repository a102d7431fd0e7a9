/*
 * Runs a two-player connection game in a resizable Windows Forms window. The board is a square
 * grid of nodes: X dots sit at odd column and even row, and O dots at even column and odd row.
 * Every cell whose column plus row is even is an intersection, and joining two same-side dots two
 * cells apart claims the intersection between them. Clicks go through FindNearestNode and
 * MarkItUp, which draw and claim the segment, log it in LastMoves, test for a finished
 * edge-to-edge chain with FindBestPath, and pass the turn to the other side or to ComputersMove.
 * The computer uses FindMazePath, a repeated-relaxation distance search, for both sides and either
 * blocks or extends. Nodez holds positions, types and claims shared by painting, search and undo,
 * and its positions depend on GetCalcs having set Dim and spacing first.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Threading;


namespace XsandOs
{

	public class Board : System.Windows.Forms.Form
	{
		/// <summary>
		/// Board state indexed [column,row]; 25x25 is allocated but only 24x24 is filled, and only
		/// the first Dim in each direction are drawn and typed by PaintXsnOs. NodeType is "X" or
		/// "O" for a player's dot, "I" for an interior intersection or "B" for one on the outer
		/// ring, and NodePos.ptWho holds the side that has claimed an intersection.
		/// </summary>
		private Nodes [,] Nodez;
		/// <summary>
		/// Pixel distance between neighbouring node rows and columns, set by GetCalcs from the
		/// window size.
		/// </summary>
		private int YSpacing = 0;
		private int XSpacing = 0;
		//variable used in Path Finding
		private int Dim = 0;//it will be calculated, roughly half the row size;
		private System.ComponentModel.IContainer components = null;
		// used in mouse handling
		// track whether Mouse button is pressed
		private bool m_bDrawMode;
		/// <summary>
		/// Route from the last search; FindMazePath and GetBestPath both overwrite it, which is why
		/// ComputersMove keeps the enemy's array in a local before searching its own route.
		/// </summary>
		private Point[] BestPoints;
		/// <summary>
		/// Last silver frame drawn by DrawSquare, kept so the next call can paint over it in white;
		/// _LSX of 0 means no frame yet.
		/// </summary>
		private int _LSX = 0;
		private int _LSY = 0;
		private int _LSWide = 0;
		private int _LSTall = 0;
		/// <summary>
		/// Window size at the last rebuild, compared in ReSizeBoard to tell which side the user
		/// dragged.
		/// </summary>
		private int _nLastWidth = 0;
		private int _nLastHeight = 0;
		/// <summary>
		/// True while X is to move; MarkItUp leaves it unchanged when the computer answers, so it
		/// only flips when the next side is human.
		/// </summary>
		private bool _bXTurn = true;
		private int [,] _aLines = new int [60,60];
		private bool _bXisComputer = false;
		private bool _bOisComputer = false;
		/// <summary>
		/// Grid position of the first dot of a pending two-click move, or (-1,-1) when nothing is
		/// selected; ComputersMove also sets it to drive MarkItUp.
		/// </summary>
		private Point _LastHit = new Point (-1,-1);
		private bool _bShowLogic = false;
		/// <summary>
		/// Claimed intersections in play order, keyed 0, 1, 2 by the count at insertion, so key
		/// Count-1 is the newest entry read by SetTitle and UnDoLastMove.
		/// </summary>
		Hashtable LastMoves = new Hashtable();
		private int _nXWins = 0;
		private int _nOWins = 0;
		/// <summary>
		/// One-shot flag set by Continue; the next DrawLineSegment animates and clears it.
		/// </summary>
		private bool _bDrawSlow = false;
		/// <summary>
		/// One generator for the path search, which draws many times within a millisecond, where
		/// new time-seeded generators would all give the same value.
		/// </summary>
		private Random _Random = new Random();
		private System.Windows.Forms.Label tbWhoseTurn;
		private System.Windows.Forms.Label tbXWins;
		private System.Windows.Forms.Label tbOWins;

		public Board() {
			InitializeComponent();
		}
		private void Board_Load(object sender, System.EventArgs e) {
			// GetCalcs must run before the array is built because BuildArrayofNodes uses XSpacing,
			// YSpacing and Dim for node positions.
			GetCalcs();
			Nodez = new Nodes [25,25]; 
			// A false result closes the window before any move is made.
			if (!StartGame()){
				base.Close();
			}
		}
		/// <summary>
		/// Counts the win, wipes every claim by rebuilding the nodes and repaints; when both sides
		/// are computer-played the user may stop here, otherwise a new game starts at once.
		/// </summary>
		private void GameOver (string sWho){
			MessageBox.Show(sWho + " is the Winner");
			if (sWho == "X") {
				_nXWins++;
			} else {
				_nOWins++;
			}
			BuildArrayofNodes();
			this.Invalidate();
			if (_bOisComputer && _bXisComputer){
				DialogResult drAnswer = MessageBox.Show ("Play Again?","Well?",MessageBoxButtons.YesNo);
				if (drAnswer == DialogResult.No) {
					return;
				}
			}
			StartGame();
		}
		/// <summary>
		/// Refreshes the win labels and the title, which holds a key hint for whose turn it is and
		/// the one or two newest claims, for example "Last moves at (3,4) and (5,2)".
		/// </summary>
		private void SetTitle () {
			string sMsg = string.Empty;
			tbXWins.Text = "X Wins - " + _nXWins.ToString();
			tbOWins.Text = "O Wins - " + _nOWins.ToString();
			sMsg = "F5 for Help.";
			if (! _bXTurn) {
				sMsg = "F6 for O to move.";
			}
			Point ptLast, ptLast2;
			if (LastMoves.Count == 1){
				ptLast = (Point) LastMoves [LastMoves.Count-1];
				sMsg = sMsg + "   Last move at ("+ ptLast.ptX +","+ptLast.ptY+")";
			}

			if (LastMoves.Count > 1){
				ptLast = (Point) LastMoves [LastMoves.Count-1];
				ptLast2 = (Point) LastMoves [LastMoves.Count-2];
				sMsg = sMsg + "   Last moves at (" + ptLast2.ptX +","+ ptLast2.ptY + ") and (" + ptLast.ptX +","+ ptLast.ptY + ")";
			}

			this.Text = sMsg;
		}
		/// <summary>
		/// Resets nodes and the move list, picks the first side with a coin flip (1 from Next(0,2)
		/// means O starts) and redraws.
		/// </summary>
		private bool StartGame () {
			BuildArrayofNodes();
			LastMoves.Clear();
            
			Random rnd = new Random();
			int nRnd = rnd.Next(0, 2);
			if (nRnd == 1) {
				_bXTurn = false;
			} else {
				_bXTurn = true;
			}

			SetHeaderInfo();
			SetTitle();

			// Recording the size first means the following RebuildBoard and any later ReSizeBoard
			// see no change caused by this call.
			_nLastWidth = Width;
			_nLastHeight= Height;
			RebuildBoard();
			this.Invalidate();

			String MesText;
			// When the current month number is above 6 a message is shown and false is returned
			// before either side moves.
			if (DateTime.Today.Month  > 6){
				MesText = "I have had over 2000 downloads from a few programs I have written";
				MesText = MesText + "\nand I have had so few people contact me I suspect that the programs haven't";
				MesText = MesText + "\nworked on their operating system for some reason or other.\nSo I am looking for Feedback.";
				MesText = MesText + "\nSo in order to continue to use this I will send you a new copy\nif you will just email me at feedback@mail.example";
				MessageBox.Show(MesText);
				return false;
			}
			// O is computer-played and X human at the start of each game; F12 can switch X later,
			// and a computer side that starts moves at once.
			_bOisComputer = true;
			_bXisComputer = false;
			if (_bOisComputer && ! _bXTurn){
				ComputersMove("O");
			}

			if (_bXisComputer && _bXTurn){
				ComputersMove("X");
			}

			return true;
		}




#region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Board));
            this.tbWhoseTurn = new System.Windows.Forms.Label();
            this.tbXWins = new System.Windows.Forms.Label();
            this.tbOWins = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tbWhoseTurn
            // 
            this.tbWhoseTurn.AutoSize = true;
            this.tbWhoseTurn.BackColor = System.Drawing.Color.White;
            this.tbWhoseTurn.Location = new System.Drawing.Point(7, 1);
            this.tbWhoseTurn.Name = "tbWhoseTurn";
            this.tbWhoseTurn.Size = new System.Drawing.Size(32, 13);
            this.tbWhoseTurn.TabIndex = 0;
            this.tbWhoseTurn.Text = "Turn ";
            // 
            // tbXWins
            // 
            this.tbXWins.AutoSize = true;
            this.tbXWins.BackColor = System.Drawing.Color.White;
            this.tbXWins.Location = new System.Drawing.Point(92, 1);
            this.tbXWins.Name = "tbXWins";
            this.tbXWins.Size = new System.Drawing.Size(56, 13);
            this.tbXWins.TabIndex = 1;
            this.tbXWins.Text = "X Wins - 0";
            // 
            // tbOWins
            // 
            this.tbOWins.AutoSize = true;
            this.tbOWins.BackColor = System.Drawing.Color.White;
            this.tbOWins.Location = new System.Drawing.Point(168, 1);
            this.tbOWins.Name = "tbOWins";
            this.tbOWins.Size = new System.Drawing.Size(57, 13);
            this.tbOWins.TabIndex = 2;
            this.tbOWins.Text = "O Wins - 0";
            // 
            // Board
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Moccasin;
            this.BackgroundImage = global::XsandOs.Properties.Resources.BackXO;
            this.ClientSize = new System.Drawing.Size(490, 468);
            this.Controls.Add(this.tbOWins);
            this.Controls.Add(this.tbXWins);
            this.Controls.Add(this.tbWhoseTurn);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Board";
            this.Text = "X\'s and O\'s";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Board_Paint);
            this.Resize += new System.EventHandler(this.Board_Resize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Board_MouseUp);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Board_MouseMove);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Board_KeyDown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Board_MouseDown);
            this.Load += new System.EventHandler(this.Board_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        #endregion
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            if (disposing && components!=null){
                components.Dispose();
            }
			base.Dispose(disposing);
		}

		/// <summary>
		/// The event's Graphics is not used: RebuildBoard recomputes positions and redraws dots and
		/// frame, then RepaintLines redraws every claimed segment from Nodez.
		/// </summary>
		private void Board_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			RebuildBoard();
			RepaintLines(Nodez);
		}
		/// <summary>
		/// Order matters: GetCalcs sets Dim and spacing, AdjustArrayofNodes moves nodes to match,
		/// PaintXsnOs draws dots and assigns types, and DrawSquare reads node positions. Nothing is
		/// drawn while minimized.
		/// </summary>
		private void RebuildBoard () {
			SetTitle();
			if (WindowState == FormWindowState.Minimized) {
				return;
			}
			GetCalcs();
			AdjustArrayofNodes();
			PaintXsnOs();
			DrawSquare();
		}

		private void Board_Resize(object sender, System.EventArgs e)
		{
			// Auto-scaling can resize the form inside InitializeComponent, before Board_Load has
			// made the nodes.
			if (Nodez == null) {
				return;
			}
			ReSizeBoard();
		}
		/// <summary>
		/// Keeps the window near square: width becomes height - 22 or height becomes width + 22,
		/// for whichever side changed, with height checked first; e.g. a height dragged to 600
		/// gives width 578. Nothing is resized while the left button is still held.
		/// </summary>
		private void ReSizeBoard() {
			Invalidate();
			if ((Control.MouseButtons & MouseButtons.Left)==MouseButtons.Left) {
				return;//only when you let up
			}
			if (_nLastHeight != Height) {
				Width = Height - 22;
			} else if (_nLastWidth != Width){
				Height = Width + 22;
			}
			RebuildBoard();
			_nLastWidth = Width;
			_nLastHeight = Height;
		}
		/// <summary>
		/// Clamps to a minimum of 142x158, which gives Dim = 158/60+1 = 3, and Dim to at most 23.
		/// </summary>
		private void GetCalcs() {
			if (Width < 140) {
				Width = 142;
			}
			if (Height < 156) {
				Height = 158;
			}
			// Example: Height 540 gives 540/60+1 = 10, which the odd rule below turns into 9.
			Dim = (Height/ 60)+1;
			if (Dim > 23) {//nodes are built up to 23, one past Dim-1
				Dim = 23;
			}
			if (Dim%2 == 0) {//needs to be odd;
				Dim = Dim -1;
			}
			// Cell spacing in pixels; with Width 506 and Dim 9, XSpacing = 506/9-6 = 50.
			YSpacing = Height / Dim - 6;
			XSpacing = Width / Dim - 6;
		}
		/// <summary>
		/// Creates fresh nodes for all 24x24 cells, wiping claims and colours; each starts typed
		/// "X" and PaintXsnOs retypes only those inside Dim. Pixel position is index times spacing
		/// plus (Dim*11)/3, which is 33 for Dim 9.
		/// </summary>
		private void BuildArrayofNodes () {
			for (int y = 0; y < 24; y++) {
				for(int x = 0; x < 24; x++) {
					Nodez [x,y] = new Nodes();
					Nodez [x,y].NodePos.ptX = x * XSpacing + (Dim*11)/3;
					Nodez [x,y].NodePos.ptY = y * YSpacing + (Dim*11)/3;
					Nodez [x,y].NodeType = "X";
					Nodez [x,y].NodePos.ptClr = System.Drawing.Color.Red;
				}						
			}
		}
		/// <summary>
		/// Turns every node back to red without touching claims, clearing selection highlights left
		/// by MarkItUp.
		/// </summary>
		private void ResetColors () {
			for (int y = 0; y < 24; y++) {
				for(int x = 0; x < 24; x++) {
					Nodez [x,y].NodePos.ptClr = System.Drawing.Color.Red;
				}						
			}
		}
		/// <summary>
		/// Same positions as BuildArrayofNodes but keeps the existing nodes, so resizing keeps the
		/// game in progress.
		/// </summary>
		private void AdjustArrayofNodes () {
			for (int y = 0; y < 24; y++) {
				for(int x = 0; x < 24; x++) {
					Nodez [x,y].NodePos.ptX = x * XSpacing + (Dim*11)/3;
					Nodez [x,y].NodePos.ptY = y * YSpacing + (Dim*11)/3;
				}						
			}
		}
		private void PaintXsnOs() {
			for (int y = 0; y < Dim; y++) {
				for (int x = 0; x < Dim; x++) {
					if (x / 2 * 2 == x && y / 2 * 2 != y) {
						DrawO(Nodez [x,y].NodePos);
					} else if (x / 2 * 2 != x && y / 2 * 2 == y) {
						DrawX(Nodez [x,y].NodePos);
					}
					if ((y + x) /2 * 2 == (y+x)) {
						if (x == 0 || x == Dim -1 || y == 0 || y == Dim -1) {
							Nodez [x,y].NodeType = "B";
						} else {
							Nodez [x,y].NodeType = "I";
						}
					} else if (y / 2 * 2 == y) {
						Nodez [x,y].NodeType = "X";
					} else {
						Nodez [x,y].NodeType = "O";
					}

				}
			}
		}
		/// <summary>
		/// The frame starts half a cell inside node (0,0) and spans Dim-2 cells each way, measured
		/// from neighbouring node positions rather than the spacing fields.
		/// </summary>
		private void DrawSquare () {
			Graphics gr = this.CreateGraphics();
			Pen pSliver = new Pen (Color.Silver,3);
			
			if (_LSX != 0) {
				Pen pWhite = new Pen (Color.White,3);
				gr.DrawRectangle(pWhite,_LSX,_LSY,_LSWide,_LSTall);
				pWhite.Dispose();
			}

			int nxScaler = Nodez [1,0].NodePos.ptX - Nodez [0,0].NodePos.ptX;
			int nyScaler = Nodez [0,1].NodePos.ptY - Nodez [0,0].NodePos.ptY;
			int nXPos = Nodez [0,0].NodePos.ptX + nxScaler/2;
			int nYPos = Nodez [0,0].NodePos.ptY + nyScaler/2;
			int nHight = Nodez [0,Dim-2].NodePos.ptY - Nodez [0,0].NodePos.ptY;
			int nWide = Nodez [Dim-2,0].NodePos.ptX - Nodez [0,0].NodePos.ptX;
			gr.DrawRectangle (pSliver,nXPos,nYPos,nWide,nHight);
			_LSX = nXPos;
			_LSY = nYPos;
			_LSWide = nWide;
			_LSTall = nHight;
			gr.Dispose();
			pSliver.Dispose();
		}
		/// <summary>
		/// Ellipse whose top-left corner is the node's pixel position, one sixth of the spacing
		/// across, in the node's own colour.
		/// </summary>
		private void DrawO (Point pt) {
			Graphics gr = this.CreateGraphics();
			Pen pGreen = new Pen (pt.ptClr,3);
			gr.DrawEllipse(pGreen,new Rectangle (pt.ptX,pt.ptY,XSpacing/6,YSpacing/6));
			gr.Dispose();
			pGreen.Dispose();
		}
		/// <summary>
		/// Small square marker in the given colour; ComputersMove uses it to show the intersection
		/// it is about to block.
		/// </summary>
		private void DrawO (System.Drawing.Color clr, Point pt) {
			Graphics gr = this.CreateGraphics();
			Pen pGreen = new Pen (clr,3);
			// Grid coordinates, not pixels, are scaled here.
			gr.DrawRectangle(pGreen,pt.ptX * XSpacing + (Dim*11)/3,pt.ptY*YSpacing + (Dim*11)/3,XSpacing/8,YSpacing/8);
			gr.Dispose();
			pGreen.Dispose();
		}

		/// <summary>
		/// Two diagonals centred on the node, each reaching XSpacing/9 pixels out on both axes,
		/// e.g. 5 px when XSpacing is 50.
		/// </summary>
		private void DrawX (Point pt) {
			Graphics gr = this.CreateGraphics();
			Pen pRed = new Pen (pt.ptClr,3);
			int len = XSpacing / 9;
			int top = pt.ptY - len;
			int left = pt.ptX - len;
			int bottom = pt.ptY + len;
			int right = pt.ptX + len;
			gr.DrawLine(pRed,left,top,right,bottom);
			gr.DrawLine(pRed,left,bottom,right,top);
			gr.Dispose();
			pRed.Dispose();
		}

		/// <summary>
		/// F1, F3, F4, F5 and F6 always work; F8 toggles the logic view, and only while it is on do
		/// F9 and F10 draw O's or X's shortest route and F12 switch computer control of X.
		/// </summary>
		private void Board_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			if (e.KeyCode == Keys.F1) {
				DisplayInformation();
			}
			if (e.KeyCode == Keys.F4) {
				UnDoLastMove();
			}
			if (e.KeyCode == Keys.F3) {
				StartGame();
			}
			if (e.KeyCode == Keys.F5) {
				MessageBox.Show("F1 Introduction\nF3 will start new game\nF4 will undo last move (someday)\nF6 Will Continue after Undo(F4)\n\nGame By J R Dunmore. Contact at feedback@mail.example");
			}
			if (e.KeyCode == Keys.F6) {
				Continue();
			}

			if (e.KeyCode == Keys.F8) {
				_bShowLogic = ! _bShowLogic;
			}

			if (!_bShowLogic) {
				return;
			}
			if (e.KeyCode == Keys.F9) {
				int nPath = FindMazePath("O",Nodez);
				// FindMazePath returns 99 when no route exists, so values of 90 or more draw
				// nothing.
				if (nPath < 90) {
					ShowPoints (this.BestPoints,"O",nPath);
				}
			}
			if (e.KeyCode == Keys.F10) {
				int nPath = FindMazePath("X",Nodez);
				if (nPath < 90) {
					ShowPoints (this.BestPoints,"X",nPath);
				}
			}
			if (e.KeyCode == Keys.F12) {
				_bXisComputer = ! _bXisComputer;
			}
		}
		/// <summary>
		/// Shows the introduction and rules text for F1.
		/// </summary>
		private void DisplayInformation () {
			string sInfo = "lets call this version 2.0\n\nI used to sit in church and play this game with my friends.";
			sInfo = sInfo + "\nI'm not sure where I learned it (the Devil just implanted it in my brain it so I wouldn't listen)";
			sInfo = sInfo + "\n\nThe object is to connect the X's by clicking on two next to each other to eventually form a path from Top to Bottom";
			sInfo = sInfo + "\nIf you form a path all the way it blocks the Path from Side to Side by the O's and you win.";
			sInfo = sInfo + "\nYou can rezize the window";
			sInfo = sInfo + "\n\nMy name is Jack Dunmore, Please send me an email at feedback@mail.example and tell me it works, doesn't work,\n it is stupid and easy to beat or just to say Hi and thanks for sharing";
			MessageBox.Show (sInfo);
		}

		/// <summary>
		/// Removes the newest claim: its owner gets the turn back (X unless O held it), the claim
		/// is cleared and key Count-1 removed. Board_Paint redraws at once, and Invalidate queues a
		/// full repaint that drops the removed segment.
		/// </summary>
		private void UnDoLastMove () {
			if (LastMoves.Count == 0) {
				return;
			}
			Point pt = (Point) LastMoves [LastMoves.Count-1];
			_bXTurn = true;
			if (Nodez [pt.ptX,pt.ptY].NodePos.ptWho == "O") {
				_bXTurn = false;
			}
			SetHeaderInfo();

			Nodez [pt.ptX,pt.ptY].NodePos.ptWho = "";
			LastMoves.Remove(LastMoves.Count-1);
			ResetColors();
			Board_Paint (null,null);
			this.Invalidate();
		}
		private void SetHeaderInfo() {
			if (_bXTurn) {
				this.tbWhoseTurn.Text = "X's Turn";
			} else {
				this.tbWhoseTurn.Text = "O's Turn";
			}
		}
		/// <summary>
		/// Only acts when O is to move: after a 600 ms pause it sets the slow-draw flag and lets
		/// the computer play O.
		/// </summary>
		private void Continue () {
			if (! _bXTurn) {
				System.Threading.Thread.Sleep(600);
				_bDrawSlow = true;
				ComputersMove("O");
			}
			
		}
		/// <summary>
		/// Turns the screen mouse position into board pixels by subtracting the form's Left and Top
		/// and 35 more vertically. Misses and repeat clicks on the selected dot are ignored.
		/// </summary>
		private void Board_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			System.Drawing.Point mPt = System.Windows.Forms.Control.MousePosition;
			Point curPt = FindNearestNode(mPt.X - this.Left,mPt.Y - this.Top-35);
			if (curPt.ptX == 99 && curPt.ptY == 99) {
				return; //too close or off the board
			}
			if (_LastHit.ptX == curPt.ptX && _LastHit.ptY == curPt.ptY) {
				return;
			}
			string sWhoseTurn = "X";
			if (! _bXTurn) {
				sWhoseTurn = "O";
			}

			string sWho = "";
			if (_LastHit.ptX != -1) {
				// Reads the owner of the cell halfway to the selected dot; e.g. (1,2) then (3,2)
				// checks (2,2), and a claimed middle makes MarkItUp refuse the pair.
				sWho = Nodez [(_LastHit.ptX+curPt.ptX)/2,(_LastHit.ptY+curPt.ptY)/2].NodePos.ptWho;
			}
			MarkItUp (curPt,sWho,sWhoseTurn);	
		}
		/// <summary>
		/// Handles one click for the side named in sWhoseTurn; an intersection or the other side's
		/// dot only refreshes the title. A first click selects a dot. A second click two cells away
		/// in line joins them if the middle is unclaimed and both ends do not lie on the same edge
		/// line; the segment is then drawn, claimed and logged, a win is checked and the turn
		/// passes. Any other click turns the old selection red and selects the new dot.
		/// </summary>
		private void MarkItUp (Point pt, string sWho, string sWhoseTurn) {
			if (_bOisComputer && _bXisComputer) {
				Thread.Sleep(200);
			}
			if (Nodez [pt.ptX,pt.ptY].NodeType == "X") {
				if (sWhoseTurn == "O") { 
					return;	//X is too close to last X
				}
				Nodez [pt.ptX,pt.ptY].NodePos.ptClr = System.Drawing.Color.Blue;
				DrawX (Nodez [pt.ptX,pt.ptY].NodePos);
				if (sWho == "X" || sWho == "O") {//used to mark the one you missed Computer is most affected by this
					Nodez [_LastHit.ptX,_LastHit.ptY].NodePos.ptClr = System.Drawing.Color.Red;
					DrawX (Nodez [_LastHit.ptX,_LastHit.ptY].NodePos);
					_LastHit.ptX = pt.ptX;
					_LastHit.ptY = pt.ptY;
					return;
				} //still lining up three in a row

				// The row sum above 0 refuses a pair both on row 0, and the next test a pair both
				// on row Dim-1, since either would claim a "B" node; e.g. with Dim 9, (1,8) and
				// (3,8) are refused.
				if ((IsNextTo(pt.ptX,pt.ptY)) && (_LastHit.ptX != -1) && ((pt.ptY + _LastHit.ptY) > 0)) {
					//Dim-1 is the border so you can't connect the X's
					if ((pt.ptY != Dim-1) || (_LastHit.ptY != Dim-1)) {
						DrawLineSegment(System.Drawing.Color.Blue,pt.ptX, pt.ptY, _LastHit.ptX, _LastHit.ptY);
						Point pt2 = new Point ((pt.ptX+_LastHit.ptX)/2,(pt.ptY+_LastHit.ptY)/2);
						LastMoves.Add(LastMoves.Count,pt2);
						_LastHit.ptX = -1;
						_LastHit.ptY = -1;
						// FindBestPath gives 0 only when X already has a complete chain from top
						// to bottom.
						int nWins = FindBestPath(sWhoseTurn,Dim);
						if (nWins == 0) {
							GameOver ("X");
							return;
						}
						// When the computer plays O it answers at once and _bXTurn stays true.
						if (_bOisComputer) {
							ComputersMove("O");
						} else {
							_bXTurn = false;
							SetHeaderInfo();
							SetTitle();
						}
						return;
					}
				}
				if (_LastHit.ptX != -1) {
					Nodez [_LastHit.ptX,_LastHit.ptY].NodePos.ptClr = System.Drawing.Color.Red;
					DrawX (Nodez [_LastHit.ptX,_LastHit.ptY].NodePos);
				}
				_LastHit.ptX = pt.ptX;
				_LastHit.ptY = pt.ptY;
			}

			// Mirrors the X branch with columns in place of rows: O links left to right, so a pair
			// both in column 0 or both in column Dim-1 is refused.
			if (Nodez [pt.ptX,pt.ptY].NodeType == "O") {
				if (sWhoseTurn == "X") {//O is too close to last O
					return;
				}

				Nodez [pt.ptX,pt.ptY].NodePos.ptClr = System.Drawing.Color.Green;
				DrawO (Nodez [pt.ptX,pt.ptY].NodePos);
				if (sWho == "X" || sWho == "O") {//used to mark the one you missed Computer is most affect by this
					Nodez [_LastHit.ptX,_LastHit.ptY].NodePos.ptClr = System.Drawing.Color.Red;
					DrawO (Nodez [_LastHit.ptX,_LastHit.ptY].NodePos);
					_LastHit.ptX = pt.ptX;
					_LastHit.ptY = pt.ptY;
					return;
				}//still lining up three in a row

				if ((IsNextTo(pt.ptX,pt.ptY)) && (_LastHit.ptX != -1) && ((pt.ptX + _LastHit.ptX) > 0)) {
					//Dim-1 is the border so you can't connect the O's
					if ((pt.ptX != Dim-1) || (_LastHit.ptX != Dim-1)) {
						Point pt2 = new Point ((pt.ptX+_LastHit.ptX)/2,(pt.ptY+_LastHit.ptY)/2);
						DrawLineSegment(System.Drawing.Color.Green,pt.ptX,pt.ptY, _LastHit.ptX, _LastHit.ptY);
						LastMoves.Add(LastMoves.Count,pt2);
						_LastHit.ptX = -1;
						_LastHit.ptY = -1;
						int nWins = FindBestPath(sWhoseTurn,Dim);
						if (nWins == 0) {
							GameOver ("O");
							return;
						}
						if (_bXisComputer) {
							ComputersMove("X");
						} else {
							_bXTurn = true;
							SetHeaderInfo();
							SetTitle();
						}
						return;
					}
				}
				if (_LastHit.ptX != -1) {
					Nodez [_LastHit.ptX,_LastHit.ptY].NodePos.ptClr = System.Drawing.Color.Red;
					DrawO (Nodez [_LastHit.ptX,_LastHit.ptY].NodePos);
				}
				_LastHit.ptX = pt.ptX;
				_LastHit.ptY = pt.ptY;
			}
			SetTitle();
		}

		/// <summary>
		/// Measures the enemy's shortest route, then either blocks it or extends its own. The route
		/// alternates dots and intersections from dot to dot, so length minus 2 per enemy claim,
		/// minus 1, halved, is the number of unclaimed intersections left. Example: 9 points with 2
		/// enemy claims gives (9 - 4 - 1) / 2 = 2, and 1 means the enemy finishes next move.
		/// </summary>
		private void ComputersMove (string sWho) {
			string sEnemy = sWho == "X" ? "O" : "X";
			int nPath = FindMazePath(sEnemy,Nodez);
			Point [] aEnemyCrossPoints = BestPoints;
			
			nPath = nPath - GetSegmentsAllreadyMarked (BestPoints, sEnemy);
			nPath = nPath -1;
			nPath = nPath / 2;
			Point pMove = new Point();
			if (nPath == 1){
				//find square not clicked
				string sType;
				// Picks the first unclaimed interior intersection along the enemy route; the (0,0)
				// stop never cuts a FindPath route short because (0,0) is a closed border cell.
				for (int n =0; n < this.BestPoints.Length; n++) {
					if (BestPoints [n].ptX == 0 && BestPoints [n].ptY ==0) {
						break;
					}
					sType = Nodez [BestPoints [n].ptX,BestPoints [n].ptY].NodeType;
					string sWhoPlayed = Nodez [BestPoints [n].ptX,BestPoints [n].ptY].NodePos.ptWho;
					if (sType =="I") {
						if (sWhoPlayed == null || sWhoPlayed == string.Empty) {
							pMove = BestPoints [n];
							DrawO (System.Drawing.Color.YellowGreen,pMove);
							break;
						}
					}
				}

				if (pMove.ptX == 0) {
					MessageBox.Show("(" + pMove.ptX + "," + pMove.ptY + ")");
				}
			}

			// BestPoints now holds this side's own route while aEnemyCrossPoints still refers to
			// the enemy's array.
			FindMazePath (sWho,Nodez);

			ArrayList MovesLeft = new ArrayList();

			string sType2 = string.Empty;
			Point ptScaler = new Point();	//used to break ties, e.g. going one way versus other way.  
											//In a tie I take the ptScaler and adjust it to the other way e.g. left or right.
			if (nPath == 1) {
				this._LastHit = pMove;
				ptScaler = pMove;
				if (Nodez [pMove.ptX+1,pMove.ptY].NodeType == sWho 
					|| Nodez [pMove.ptX-1,pMove.ptY].NodeType == sWho) {
					_LastHit.ptX = _LastHit.ptX - 1;
					ptScaler.ptX = ptScaler.ptX + 1;
				} else {
					_LastHit.ptY = _LastHit.ptY - 1;
					ptScaler.ptY = ptScaler.ptY +1;
				}
			} else {
				if (MovesLeft.Count == 0) {
					for (int n =0; n < this.BestPoints.Length; n++) {
						if (BestPoints [n].ptX == 0 && BestPoints [n].ptY ==0) {
							break;
						}
						sType2 = Nodez [BestPoints [n].ptX,BestPoints [n].ptY].NodeType;
						string sWhoPlayed = Nodez [BestPoints [n].ptX,BestPoints [n].ptY].NodePos.ptWho;
						if (sType2 =="I" && sWhoPlayed != sWho) {
							MovesLeft.Add (n);
						}
					}		
				}

				//if enemy is lined up to this cross point lets go to that point to send his investment into the dumper
				int nCrossPoint = GetEnemyCrossPoint(aEnemyCrossPoints,MovesLeft);
				if (nCrossPoint != -1) {
					MovesLeft.Clear();
					MovesLeft.Add(nCrossPoint);
				}

				Random ndom2 = new Random();
				int nPick = ndom2.Next(0,MovesLeft.Count);
				// The points just before and after the picked index are this side's dots; e.g.
				// index 4 joins BestPoints[3] and BestPoints[5] across BestPoints[4].
				this._LastHit.ptX = BestPoints [((int)MovesLeft [nPick])-1].ptX;
				this._LastHit.ptY = BestPoints [((int)MovesLeft [nPick])-1].ptY;
				ptScaler = BestPoints [((int)MovesLeft [nPick])+1];

				// When the point after is a border node, the second dot is instead placed two
				// cells from LastHit: down for X, right for O.
				if (Nodez [ptScaler.ptX,ptScaler.ptY].NodeType == "B") { //bug sometimes returns an extra node
					ptScaler = BestPoints [((int)MovesLeft [nPick])];
					ptScaler = _LastHit;
					if (sWho == "X") {
						ptScaler.ptY = ptScaler.ptY + 2;
					}
					if (sWho == "O") {
						ptScaler.ptX = ptScaler.ptX + 2;
					}
				}
			}

			// A null owner skips MarkItUp's claimed-middle check; LastHit is cleared afterwards so
			// a refused join leaves no dot selected for the human.
			MarkItUp (ptScaler,null,sWho);
			this._LastHit.ptX = -1;
			this._LastHit.ptY = -1;
		}
		/// <summary>
		/// Scans enemy route points in order and returns the first candidate index from
		/// PossibleMoves at the same grid position, or -1; claiming that node extends this side's
		/// route and cuts the enemy's.
		/// </summary>
		private int GetEnemyCrossPoint (Point [] EnemyBestPoints, ArrayList PossibleMoves) {
			for (int y = 0; y < EnemyBestPoints.Length;y++) { //find enemy path to break up, subtract aready marked segments
				for (int j = 0; j < PossibleMoves.Count;j++) { //but don't count connections we marked just to break enemy line
					if (EnemyBestPoints [y].ptX == this.BestPoints [(int)PossibleMoves [j]].ptX && 
						EnemyBestPoints [y].ptY == this.BestPoints [(int)PossibleMoves [j]].ptY)  {
						return (int)PossibleMoves [j];
					}
				}
			}
			return -1;
		}
		/// <summary>
		/// True when (X,Y) lies exactly two cells from _LastHit along a row or column, e.g. (3,2)
		/// with (1,2), so the cell between is the one the move would claim.
		/// </summary>
		private bool IsNextTo (int X, int Y) {
			if ((X - 2 == _LastHit.ptX || X +2 == _LastHit.ptX) && Y == _LastHit.ptY) {
				return true;
			} else if ((Y - 2 == _LastHit.ptY || Y +2 == _LastHit.ptY ) && X == _LastHit.ptX) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Draws a 6 px segment between two grid points converted to pixels, leaving claims
		/// untouched; RepaintLines uses it.
		/// </summary>
		private void ReDrawLineSegment(System.Drawing.Color cColor, int fromX,int fromY,int toX,int toY) {
			Graphics gr = this.CreateGraphics();
			Pen p = new Pen (cColor,6);
			gr.DrawLine(p,(fromX * XSpacing + (Dim*11)/3),(fromY * YSpacing + (Dim*11)/3),(toX * XSpacing + (Dim*11)/3),(toY * YSpacing + (Dim*11)/3));
			gr.Dispose();
			p.Dispose();
		}
		private void DrawLineSegment  (System.Drawing.Color cColor, int fromX,int fromY,int toX,int toY) {
			Graphics gr = this.CreateGraphics();
			Pen p = new Pen (cColor,6);
			// Grows the line in 10 steps of 110 ms, about 1.1 seconds, from the start to the end;
			// the flag is cleared so only one segment is drawn slowly.
			if (_bDrawSlow) { //going too fast waiting for O
				//to finish
				_bDrawSlow = false;
				int nStartX,nEndX,nStartY,nEndY,nScaleX,nScaleY;
				nStartX = (fromX * XSpacing + (Dim*11)/3);
				nEndX = (toX * XSpacing + (Dim*11)/3);
				// Example: pixels 33 to 133 give a step of 10, so frame 0 ends at 43 and frame 9
				// at 133.
				nScaleX = (nEndX-nStartX)/10;
				nStartY = (fromY * YSpacing + (Dim*11)/3);
				nEndY = (toY * YSpacing + (Dim*11)/3);
				nScaleY = (nEndY-nStartY)/10;				
				for (int f = 0; f < 10; f++) {
					Thread.Sleep(110);
					gr.DrawLine(p,nStartX,nStartY,nEndX - nScaleX*(9-f),nEndY - nScaleY*(9-f));
				}
			} else {
				gr.DrawLine(p,(fromX * XSpacing + (Dim*11)/3),(fromY * YSpacing + (Dim*11)/3),(toX * XSpacing + (Dim*11)/3),(toY * YSpacing + (Dim*11)/3));
			}
			gr.Dispose();
			p.Dispose();
			try {
				// Claims the middle cell for the type of the start dot, e.g. (1,2) to (3,2) gives
				// (2,2) to "X"; any exception here shows a message box instead of propagating.
				Nodez [(fromX + toX)/2,(fromY + toY)/2].NodePos.ptWho = Nodez [fromX,fromY].NodeType;

			} catch {
				MessageBox.Show ("Error in DrawLineSegment");
			}
		}
		/// <summary>
		/// Scans columns, then rows, within Dim and returns the grid position of the first node
		/// lying strictly within 24 px on both axes, or (99,99) when none does; any node type can
		/// match.
		/// </summary>
		private Point FindNearestNode (int nX, int nY) {
			int nRow = 0;
			int nCol = 0;
			for(int x = 0; x < Dim; x++) {
				for(int y = 0; y < Dim; y++) {
					nCol = x;
					nRow = y;
					//if area around mouse click on nods, return the node
					if (Nodez [x,y].NodePos.ptX -24 < nX && Nodez [x,y].NodePos.ptX + 24 > nX) {
						if (Nodez [x,y].NodePos.ptY -24 < nY && Nodez [x,y].NodePos.ptY + 24 > nY) {
							return new Point (nCol,nRow);
						}
					}
				}
			}
			return new Point (99,99);
		}


		private void Board_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (m_bDrawMode == false)
				return;
			// convert e.X and e.Y to relative control
			int cX = this.Left;
			int rX = this.Right;
			int tY = this.Top;
			int bY = this.Bottom;

		}

		private void Board_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_bDrawMode = false;
		}
		/// <summary>
		/// An X claim is drawn horizontally when its left neighbour is an X dot, otherwise
		/// vertically; an O claim vertically when the cell above is an O dot. MarkItUp refuses
		/// edge-to-edge pairs, so claims lie off the outer ring and x-1 and y-1 stay in range.
		/// </summary>
		private void RepaintLines (Nodes [,] Nodez) {
			for (int y = 0; y < Dim; y++) {
				for (int x = 0; x < Dim; x++) {
					if (Nodez [x,y].NodePos.ptWho == "X") {
						if (Nodez [x-1,y].NodeType == "X") {
							ReDrawLineSegment (System.Drawing.Color.Blue,x-1,y,x+1,y);
						} else {
							ReDrawLineSegment (System.Drawing.Color.Blue,x,y-1,x,y+1);
						}
					}
					if (Nodez [x,y].NodePos.ptWho == "O") {
						if (Nodez [x,y-1].NodeType == "O") {
							ReDrawLineSegment (System.Drawing.Color.Green,x,y-1,x,y+1);
						} else {
							ReDrawLineSegment (System.Drawing.Color.Green,x-1,y,x+1,y);
						}

					}
				}
			}
		}
		/// <summary>
		/// Finds the shortest route for one side. Every pass builds a fresh grid. Enemy dots, enemy
		/// claims and border nodes are closed ("C"), free intersections open ("A"), own claims "P",
		/// and own dots keep their type and are passable. Each route is scored as length minus 2
		/// per own claim, routes tied at the best score are kept, and one is picked at random into
		/// BestPoints. Returns that route's raw length, or 99 with BestPoints unchanged when
		/// nothing connects.
		/// </summary>
		private int FindMazePath (String sWhoseTurn, Nodes [,] Nodez) {
			
			msGrid [,] gGrid = new msGrid[Dim,Dim];
			string sEnemy = sWhoseTurn == "X" ? "O" : "X";
			Hashtable htPathCount = new Hashtable(Dim * Dim);
			int nAroundCount = 0;
			int nMinMoves = 999;
			for (int yPos =1; yPos < Dim-1; yPos = yPos + 2) {
				for (int xPos = 1; xPos < Dim-1; xPos = xPos+ 2) {
					for (int y = 0; y < Dim; y++) {
						for (int x = 0; x < Dim; x++) {
							gGrid[x,y] = new msGrid();
							if (Nodez [x,y].NodeType == sEnemy || Nodez [x,y].NodePos.ptWho == sEnemy) { //don't build aroud enemy
								gGrid [x,y].gType = "C";
							} else if (Nodez [x,y].NodeType == sWhoseTurn) { //don't build around player
								gGrid [x,y].gType = sWhoseTurn;
							} else if (Nodez [x,y].NodeType == "I") { //don't build around player
								gGrid [x,y].gType = "A";
								if (Nodez [x,y].NodePos.ptWho == sWhoseTurn) {
									gGrid [x,y].gType = "P";
								}

							} else { //don't build X's
								gGrid [x,y].gType = "C";
							}

						}
					}

					// O runs from (0,yPos) on the left edge to (Dim-1,xPos) on the right, X from
					// (yPos,0) at the top to (xPos,Dim-1) at the bottom; with Dim 9 each side
					// tries 4 starts against 4 ends, 16 searches.
					int xSPt = 0;
					int ySPt = yPos;
					int xEPt = Dim-1;
					int yEPt = xPos;
					if (sWhoseTurn == "X") {
						ySPt = 0;
						yEPt = Dim-1;
						xEPt = xPos;
						xSPt = yPos;
					}
					Point [] ptSolution = FindPath (gGrid,xSPt,ySPt,xEPt,yEPt);

					if (ptSolution == null) { 
						continue;
					}

					// Example: a 9-point route with one own claim scores 7 and beats a 9-point
					// route with none.
					int nSegs = GetSegmentsAllreadyMarked (ptSolution,sWhoseTurn);
					if (ptSolution.Length  - nSegs < nMinMoves) {
						htPathCount.Clear();
						nMinMoves = ptSolution.Length - nSegs;
						nAroundCount = 0;
					} else if (ptSolution.Length  - nSegs > nMinMoves) {
						continue;
					}
					// Keys restart at 0 whenever a better score clears the table, so keys 0 to
					// Count-1 are the tied routes.
					htPathCount.Add (nAroundCount,ptSolution);
					nAroundCount++;

				}
			}

			if (htPathCount.Count == 1) {
				this.BestPoints = (Point []) htPathCount [0];
				return this.BestPoints.Length;
			}
			Random ndom = new Random();
			if (htPathCount.Count == 0) {

				return 99;
			}
			int nSol = ndom.Next(0,htPathCount.Count);
			this.BestPoints = (Point [])htPathCount [nSol];

			return this.BestPoints.Length;

		}

		/// <summary>
		/// Adds 2 for each interior intersection on the route already claimed by sWho; 3 such
		/// claims give 6.
		/// </summary>
		private int GetSegmentsAllreadyMarked (Point [] OneSolution, string sWho) {
			int nExists = 0;
			for (int z = 0; z < OneSolution.Length; z++) {
				if (Nodez [OneSolution[z].ptX,OneSolution[z].ptY].NodeType == "I") { 
					if (Nodez [OneSolution[z].ptX,OneSolution[z].ptY].NodePos.ptWho == sWho) {
						nExists = nExists + 2;
					}
				}
			}
			return nExists;
		}

		private void ShowArray (int [,] aPts) {
			string sOutput = "";
			for (int h = 0; h < Dim-1; h++) {
				for (int l = 0; l < Dim-1; l++) {
					//calculate X, adjust to center of width
					sOutput = sOutput + "   ("+ l + "," + (h) + ") = " + aPts [h,l] + "\t";
				}
				sOutput = sOutput + " \n";
			}
			sOutput = sOutput + "\n" + aPts.Length;
			MessageBox.Show(sOutput);
		}
		/// <summary>
		/// Looks for a chain already built by sWho, trying each odd start on its own edge (row 0
		/// for X, column 0 for O) on a cloned board where only own dots and own claims are
		/// passable. A stuck walk logs its last point as a dead end, blocks all logged dead ends in
		/// a fresh clone and restarts. A walk reaching the far edge is saved, and points of the
		/// first saved route are then blocked one at a time, from its end backward, to seek other
		/// routes.
		/// </summary>
		private int FindBestPath (String sWho, int width) {
			int nPaths = 0;
			string sEnemy = sWho == "X" ? "O" : "X";
			Point pt = new Point ();

			//used to claculate best path
			Hashtable htPaths = new Hashtable();
			for (int i = 1; i < width; i+=2) {
				// Unused slots stay (0,0), which CountMoves, GetLeastMoves and ShowPoints read as
				// an end marker or a blank.
				Point [] aSolution = new Point [((width * width) / 2)];
				Point [] aBestSol  = new Point [((width * width) / 2)];
				int nSols = 0;
				Nodes [,] TNodez = new  Nodes [25,25];
				CloneNodez (ref TNodez,sWho);
				int nTot = 0;
				if (sWho == "O") {
					pt.ptY = i;
					pt.ptX = 0;
				} else {
					pt.ptX = i;
					pt.ptY = 0;
				}
				bool bContinue = true;
				bool bTempCont = true;
				Point [] pPoints = new Point [((width * width) / 2)];
				int nMin = 0;
				int nSubtractor = 0;
				Point CheckPt = new Point();
				while (bContinue) {
					Point ptRtn = GetNextBestIntersection (pt, ref bContinue, sWho, ref TNodez, aBestSol);
					if (!bContinue) {//search found a dead end

						// nSols is incremented before use, so slot 0 is never written and its
						// (0,0) is skipped by the > 0 test below.
						if ((++nSols) > (aSolution.Length-1)) { //bug found, didn't have array large enough,
							break;
						} else {
							aSolution [nSols] = pt;
						}
						// No point was added, so even the first step from this start is closed and
						// the start is given up.
						if (nTot < 1) {
							break; //there is complete path available
						}
						
						bContinue = true;
						aBestSol = new Point [((width * width) / 2)];
						CloneNodez (ref TNodez,sWho);
						if (!bTempCont) {
							TNodez [CheckPt.ptX,CheckPt.ptY].NodePos.ptWho = sEnemy;
						}
						for (int s = 0; s < aSolution.Length;s++) {
							if (aSolution [s].ptX > 0 || aSolution [s].ptY > 0) {
								TNodez [aSolution [s].ptX,aSolution [s].ptY].NodeType = sEnemy;
								TNodez [aSolution [s].ptX,aSolution [s].ptY].NodePos.ptWho = sEnemy;
							}
						}
						nTot = 0;
						if (sWho == "O") {
							pt.ptY = i;
							pt.ptX = 0;
						} else {
							pt.ptX = i;
							pt.ptY = 0;
						}
						continue;
					} else { 
						aBestSol [nTot++] = pt;
					}

					pt = ptRtn;
					// The walk is complete once O reaches column width-1 or X reaches row width-1.
					if ((sWho == "O" && (pt.ptX > width-2)) || (sWho == "X" && (pt.ptY > width-2))) {
						
						aBestSol [nTot++] = pt;
						bContinue = false; //path found
						htPaths.Add (nPaths,aBestSol);
						nPaths++;
						// On the first success the route is kept in pPoints and its point count
						// becomes the blocking start.
						if (bTempCont) {
							pPoints = aBestSol;
							bContinue = true;
							nMin = CountMoves (pPoints);
							nSubtractor = nMin;
							bTempCont = false;
						}
						CloneNodez (ref TNodez,sWho);
						// Each later pass blocks the next earlier point of the first route; with 5
						// points it blocks index 4, then 3 and so on, forcing the walk elsewhere.
						nSubtractor--;
						CheckPt = pPoints [nSubtractor];
						TNodez [CheckPt.ptX,CheckPt.ptY].NodePos.ptWho = sEnemy;
						if (nSubtractor >= nMin) {
							bContinue = false;
						} else {
						
							bContinue = true;
							aSolution = new Point [((width * width) / 2)];
							aBestSol = new Point [((width * width) / 2)];
							nSols = 0;
							nTot = 0;

							if (sWho == "O") {
								pt.ptY = i;
								pt.ptX = 0;
							} else {
								pt.ptX = i;
								pt.ptY = 0;
							}
						}
					}
				}
			}
			if (_bShowLogic) {
				for (int x = 0; x < htPaths.Count;x++) {
					ShowPoints ((Point [])htPaths [x],sWho,0);
				}
			}
									
			// Saved routes alternate own dots and claims from dot to dot, so GetLeastMoves scores
			// each 1 and 1/2 gives 0; with no saved route GetBestPath returns 999, giving 499.
			int nBest = GetBestPath (htPaths,sWho);
			return (nBest/2);
		}
		/// <summary>
		/// Returns the index of the first (0,0) entry, the number of points stored in a
		/// FindBestPath route array.
		/// </summary>
		private int CountMoves (Point [] FirstPath) {
			int i = 0;
			while (true) {
				if (FirstPath [i].ptX == 0 && FirstPath [i].ptY == 0) {
					break;
				}
				i++;
			}
			return i;
		}
		/// <summary>
		/// Copies positions, types and claims into fresh nodes, then retypes every node that is not
		/// a border node, this side's dot or this side's claim as the enemy's, so unclaimed
		/// intersections act as walls; colours are not copied.
		/// </summary>
		private void CloneNodez (ref Nodes [,] TNodez, string sWho) {
			string sEnemyType = sWho == "X" ? "O" : "X";
			for (int y = 0; y < 24; y++) {
				for(int x = 0; x < 24; x++) {

					TNodez [x,y] = new Nodes();
					TNodez [x,y].NodePos.ptWho = Nodez [x,y].NodePos.ptWho;
					TNodez [x,y].NodePos.ptX = Nodez [x,y].NodePos.ptX;
					TNodez [x,y].NodePos.ptY = Nodez [x,y].NodePos.ptY;
					TNodez [x,y].NodeType = Nodez [x,y].NodeType;
					if (TNodez [x,y].NodeType != "B" && TNodez [x,y].NodePos.ptWho != sWho && TNodez [x,y].NodeType != sWho) {
						TNodez [x,y].NodeType = sEnemyType;
					}
				}						
			}
		}


		/// <summary>
		/// Keeps the lowest GetLeastMoves score and stores its route in BestPoints: a lower score
		/// always wins, an equal one replaces the pick only when Next(0,3) gives 1, one chance in
		/// three. Returns 999 for an empty table.
		/// </summary>
		private int GetBestPath (Hashtable aPaths, string sWho) {
			//examine each path to find best.  
			int nRet = 999;    //A tie is broken by a coin flip, my path for example may not be best for my 
			//partner because our lines might intersect
			for (int i = 0; i < aPaths.Count;i++) {
				int nTest = GetLeastMoves ((Point [])aPaths [i],sWho);
				if (nRet >= nTest) {
					int nTie = 1;
					if (nRet == nTest) {
						nTie = _Random.Next(0,3);
					}
					if (nTie == 1) {
						this.BestPoints = (Point [])aPaths [i];
						nRet = nTest;
					}
				}
			}
			return nRet;
		}
	
		/// <summary>
		/// Subtracts 1 for each intersection claimed by sWho and adds 1 for every other point,
		/// skipping (0,0) blanks; the route (1,0),(1,1),(1,2),(1,3),(1,4) with both middles claimed
		/// scores 3 - 2 = 1.
		/// </summary>
		private int GetLeastMoves (Point [] arPoints, string sWho) {
			int nTot = 0;
			for (int i = 0; i < arPoints.Length; i++) {
				if (arPoints [i].ptX == 0 && arPoints [i].ptY == 0) {
					continue;
				}
				int nEnd = arPoints [i+1].ptX;
				int nEnd2 = arPoints [i+1].ptY;
				//bug, I miss one edge piece and it knows it

				if (nEnd == 0 && sWho == "O") {
					nEnd2 = arPoints [i].ptY;
					nEnd = arPoints [i].ptX + 1;
				} else if (nEnd2 == 0 && sWho == "X") {
					nEnd = arPoints [i].ptX;
					nEnd2 = arPoints [i].ptY + 1;
				}
				if (Nodez [arPoints [i].ptX,arPoints [i].ptY].NodeType == "I" && Nodez [arPoints [i].ptX,arPoints [i].ptY].NodePos.ptWho == sWho) {
					nTot = nTot - 1;
				} else {
					nTot = nTot + 1;
				}
			}
			return nTot;
		}

		/// <summary>
		/// Tries straight toward the goal edge first (down for X, right for O). If that is closed,
		/// a coin flip picks the order of the rest: the other increasing direction, then left, then
		/// up; or left, up, then the other increasing direction. Negative indices are never tried,
		/// and bContinue turns false when nothing is open.
		/// </summary>
		private Point GetNextBestIntersection (Point pt, ref bool bContinue, string sWho, ref Nodes [,] TNodes, Point [] aPoints) {
			Point Ret = new Point();
			Ret = pt;
			if (sWho == "X") {
				Ret.ptY = Ret.ptY + 1;
			} else {
				Ret.ptX = Ret.ptX + 1;
			}
			int nCode = IsThisAvaiable (sWho,Ret.ptX,Ret.ptY,TNodes,aPoints);
			if (nCode != 0) {
				bContinue = true;
				return Ret; //can continue in same path
			}
			//can't continue in same path, check other options;
			int nCheck = _Random.Next(0,2);
			if (nCheck == 0) {
				Ret = pt;
				//reverse direction, continue in other direction
				if (sWho == "X") {
					Ret.ptX = Ret.ptX + 1;
				} else {
					Ret.ptY = Ret.ptY + 1;
				}
				nCode = IsThisAvaiable (sWho,Ret.ptX,Ret.ptY,TNodes,aPoints);
				if (nCode != 0) {
					bContinue = true;
					return Ret; //can continue in same path
				}
				Ret = pt;
				if (Ret.ptX > 0) { //can't go negative
					Ret.ptX = Ret.ptX -1;
					nCode = IsThisAvaiable(sWho,Ret.ptX,Ret.ptY,TNodes,aPoints);
					if (nCode != 0) {
						bContinue = true;
						return Ret; //can continue in same path
					}
				}
				Ret = pt;
				if (Ret.ptY > 0) { //can't go negative
					Ret.ptY = Ret.ptY -1;
					nCode = IsThisAvaiable(sWho,Ret.ptX,Ret.ptY,TNodes,aPoints);
					if (nCode != 0) {
						bContinue = true;
						return Ret; //can continue in same path
					}
				}

			} else {
				Ret = pt;
				if (Ret.ptX > 0) { //can't go negative
					Ret.ptX = Ret.ptX - 1;
					nCode = IsThisAvaiable(sWho,Ret.ptX,Ret.ptY,TNodes,aPoints);
					if (nCode != 0) {
						bContinue = true;
						return Ret; //can continue in same path
					}
				}
				Ret = pt;
				if (Ret.ptY > 0) { //can't go negative
					Ret.ptY = Ret.ptY - 1;
					nCode = IsThisAvaiable(sWho,Ret.ptX,Ret.ptY,TNodes,aPoints);
					if (nCode != 0) {
						bContinue = true;
						return Ret; //can continue in same path
					}
				}
				Ret = pt;
				if (sWho == "X") {
					Ret.ptX = Ret.ptX + 1;
				} else {
					Ret.ptY = Ret.ptY + 1;
				}
				nCode = IsThisAvaiable (sWho,Ret.ptX,Ret.ptY,TNodes,aPoints);
				if (nCode != 0) {
					bContinue = true;
					return Ret; //can continue in same path
				}

			}
			bContinue = false;
			return Ret;

		}
		/// <summary>
		/// Returns 0 for a point already on this walk, a border node, an enemy-typed node or an
		/// enemy claim; -1 for a non-border node claimed by sWho; 1 otherwise. Callers only test
		/// for nonzero, so 1 and -1 both mean open.
		/// </summary>
		private int IsThisAvaiable (string sWho, int X, int Y, Nodes [,] TempNodez, Point [] _Points) {
			for (int i = 0; i < _Points.Length; i++) {
				if (_Points [i].ptX == X && _Points[i].ptY == Y) {
					return 0;
				}
			}
			string sEnemyType = sWho == "X" ? "O": "X";
			int nRet = 1;
			if (TempNodez [X,Y].NodePos.ptWho == sWho && TempNodez [X,Y].NodeType != "B") {
				nRet = -1; //already marked for this path
			} else if (TempNodez [X,Y].NodeType == sEnemyType || TempNodez [X,Y].NodePos.ptWho  == sEnemyType 
				|| TempNodez[X,Y].NodeType == "B") {
				nRet = 0;//taken by enemy
			}

			return nRet;

		}

		private string DisplayNodez (Nodes [,] tNodez) {
			string sMsg = string.Empty;
			for (int y = 0; y < Dim; y++) {
				for(int x = 0; x < Dim; x++) {
					sMsg = sMsg + "(" + x.ToString() + ", " + y.ToString() + ") " +tNodez [x,y].NodePos.ptWho + " " + tNodez [x,y].NodePos.ptClr + ",";
				}
				sMsg = sMsg + "\n";
			}
			return sMsg;
		}
		/// <summary>
		/// Draws a route in a random colour as segments between consecutive points, skipping
		/// leading (0,0) blanks and stopping at the array end or the first (0,0) that follows a
		/// point.
		/// </summary>
		private void ShowPoints (Point [] arPoints, string sWho, int MovesLeft) {
			Graphics gr = this.CreateGraphics();
			int nRnd1 = _Random.Next(2,250);
			int nRnd2 = _Random.Next(0,253);
			int nRnd3 = _Random.Next(2,253);
			Color clr = Color.FromArgb(nRnd2,nRnd1,nRnd3);
			Pen p = new Pen (clr,4);
			int nCount = 0;
			for (int i = 0; i < arPoints.Length; i++) {
				if (arPoints [i].ptX == 0 && arPoints [i].ptY == 0) {
					continue;
				}
				if (i+1 == arPoints.Length) {
					break;
				}
				int nX2 = arPoints [i+1].ptX;
				int nY2 = arPoints [i+1].ptY;
				if (nX2 == 0 && nY2 == 0) {
					break;
				}
				nCount++;
				gr.DrawLine(p,(arPoints [i].ptX * XSpacing + (Dim*11)/3),(arPoints [i].ptY * YSpacing + (Dim*11)/3),(nX2 * XSpacing + (Dim*11)/3),(nY2 * YSpacing + (Dim*11)/3));
			}
			gr.Dispose();
		}

		private void ShowPoints (Point [] arPoints, string sWho) {
			Graphics gr = this.CreateGraphics();
			Random rnd = new Random();
			int nRnd1 = rnd.Next(2,250);
			int nRnd2 = rnd.Next(0,253);
			int nRnd3 = rnd.Next(2,253);
			Color clr = Color.FromArgb(nRnd2,nRnd1,nRnd3);
			Pen p = new Pen (clr,4);
			string sMsg = string.Empty;
			int nCount = 0;
			for (int i = 0; i < arPoints.Length; i++) {
				if (arPoints [i].ptX == 0 && arPoints [i].ptY == 0) {
					continue;
				}
				sMsg = sMsg + "(" + arPoints [i].ptX + "," + arPoints [i].ptY + ")" + arPoints [i].ptWho + ", " + arPoints [i].ptClr + "\n";
				if (i+1 == arPoints.Length) {
					break;
				}
				int nX2 = arPoints [i+1].ptX;
				int nY2 = arPoints [i+1].ptY;
				if (nX2 == 0 && nY2 == 0) {
					break;
				}
				nCount++;
				gr.DrawLine(p,(arPoints [i].ptX * XSpacing + (Dim*11)/3),(arPoints [i].ptY * YSpacing + (Dim*11)/3),(nX2 * XSpacing + (Dim*11)/3),(nY2 * YSpacing + (Dim*11)/3));
			}
			gr.Dispose();
			if (nCount > 0) {
				sMsg = sMsg + "\nturns = " + nCount/2;
				MessageBox.Show(sMsg,sWho + " " + nCount.ToString());
			}
			this.Invalidate();

			
		}

		private void ShowPoints (Point [] arPoints, string sWho, Point pPnt) {
			Graphics gr = this.CreateGraphics();
			Random rnd = new Random();
			int nRnd1 = rnd.Next(2,250);
			int nRnd2 = rnd.Next(0,253);
			int nRnd3 = rnd.Next(2,253);
			Color clr = Color.FromArgb(nRnd2,nRnd1,nRnd3);
			Pen p = new Pen (clr,4);
			string sMsg = string.Empty;
			int nCount = 0;
			for (int i = 0; i < arPoints.Length; i++) {
				if (arPoints [i].ptX == 0 && arPoints [i].ptY == 0) {
					continue;
				}
				sMsg = sMsg + "(" + arPoints [i].ptX + "," + arPoints [i].ptY + ")" + arPoints [i].ptWho + ", " + arPoints [i].ptClr + "\n";
				if (i+1 == arPoints.Length) {
					break;
				}
				int nX2 = arPoints [i+1].ptX;
				int nY2 = arPoints [i+1].ptY;
				if (nX2 == 0 && nY2 == 0) {
					break;
				}
				nCount++;
				gr.DrawLine(p,(arPoints [i].ptX * XSpacing + (Dim*11)/3),(arPoints [i].ptY * YSpacing + (Dim*11)/3),(nX2 * XSpacing + (Dim*11)/3),(nY2 * YSpacing + (Dim*11)/3));
			}
			gr.Dispose();
			if (nCount > 0) {
				sMsg = sMsg + "\nturns = " + nCount/2;
				sWho = sWho + " x-" + pPnt.ptX + ":" + pPnt.ptY;
				MessageBox.Show(sMsg,sWho);
			}
			this.Invalidate();

			
		}
		/// <summary>
		/// The end cell's four distances become 0 and sweeps relax every cell with a known distance
		/// until a whole sweep changes nothing. The walk then starts at the start cell and always
		/// steps the way with the lowest stored distance. It returns every cell visited, both ends
		/// included, or null when it stands on a cell with no known distance, as when the start is
		/// cut off.
		/// </summary>
		private Point [] FindPath (msGrid [,] mGrid, int nStartX, int nStartY, int nEndX, int nEndY) {
			//set Starting point values, this code is used once 
			mGrid [nEndX,nEndY].LDist = 0;
			mGrid [nEndX,nEndY].UDist = 0;
			mGrid [nEndX,nEndY].RDist = 0;
			mGrid [nEndX,nEndY].DDist = 0;
			bool Repeat = true;
			while (Repeat) {
				Repeat = false;
				for (int y = 0; y < Dim; y++) {
					for (int x = 0; x < Dim; x++) {
						// The loop variables index the grid as [y,x], but the grid is square, so
						// every cell is still visited.
						if (mGrid [y,x].LDist == 999 && mGrid [y,x].DDist == 999 && mGrid [y,x].RDist == 999 && mGrid [y,x].UDist == 999)  { //don't build around dead ends
							continue; 
						}
						bool Recurr = Get4Dist (ref mGrid,y,x); 
						if (Recurr == true) {
							Repeat = true;
						}

					}
				}
			}
			Hashtable hPath = new Hashtable();

		
			Point Pt = new Point (nStartX, nStartY);
			hPath.Add (0,Pt);
			int i = 0;
			char cDir;
			for (i = 1; i < (Dim*Dim); i++) {
				cDir = GetShortestDir (mGrid [nStartX,nStartY]);
				if (cDir == 'Z') { //ok
					return null;	//dead end in maze or mulitple paths are around, start earlier
				}

				if (cDir == 'U') {
					nStartY = nStartY - 1;
				}
				if (cDir == 'D') {
					nStartY = nStartY + 1;
				}
				if (cDir == 'R') {
					nStartX = nStartX + 1; 
				}
				if (cDir == 'L') {
					nStartX = nStartX - 1;
				}

				Pt = new Point (nStartX,nStartY);
				hPath.Add (i,Pt);
				if (nStartX == nEndX && nStartY == nEndY) {
					break;
				}
			}

			Point [] points = new Point [hPath.Count];
			for (i = 0; i < hPath.Count; i++) {
				points [i] = (Point) hPath [i];
			}
			return points;
		}

		/// <summary>
		/// For each open neighbour, the distance pointing back to this cell becomes this cell's
		/// shortest plus 6 when that is lower or unset (999). An own claim ("P") then has 11 taken
		/// off, a net -5; next to the end cell (0) a free cell gets 6 and a claim -5. Returns true
		/// when anything changed.
		/// </summary>
		private bool Get4Dist (ref msGrid [,] mGrid, int nextX,int nextY) {
			bool retvalue = false;

			if (nextX-1 > - 1 && mGrid [nextX-1,nextY].gType != "C") { //don't build around dead and or Other player
				if (mGrid [nextX-1,nextY].RDist == 999 || mGrid [nextX-1,nextY].RDist > (GetShortestLen (mGrid [nextX,nextY]) + 6)) { 
					//not imagine how far it is to go around them
						mGrid [nextX-1,nextY].RDist = GetShortestLen (mGrid [nextX,nextY]) + 6; //if a grid has been set to a low number overwrite it if new # is lower
						// Grid steps alternate intersections with dots, and each step onto a dot
						// adds 6, so every loop still costs at least 1 per pair and values stop
						// falling.
						if (mGrid [nextX-1,nextY].gType == "P") {
							mGrid [nextX-1,nextY].RDist = mGrid [nextX-1,nextY].RDist - 11; //seems to work this adjusted lowers the number
							//a real far death may never be picked because it causes an endless loop if the number is too negative
						}
						retvalue = true;
				}
			}
			if (nextX+1 < Dim && mGrid [nextX+1,nextY].gType != "C") { //don't build around dead and or Other player
				if (mGrid [nextX+1,nextY].LDist == 999 || mGrid [nextX+1,nextY].LDist > (GetShortestLen (mGrid [nextX,nextY]) + 6)) { //not imagine how far it is
					//to go around them
						mGrid [nextX+1,nextY].LDist = GetShortestLen (mGrid [nextX,nextY]) + 6; //if a grid has been set to a low number overwrite it if new # is lower
						if (mGrid [nextX+1,nextY].gType == "P") {
							mGrid [nextX+1,nextY].LDist = mGrid [nextX+1,nextY].LDist - 11; //seems to work this adjusted lowers the number
							//a real far death may never be picked because it causes an endless loop if the number is too negative
						}
						retvalue = true;
				}
			}
			if (nextY-1 > -1 && mGrid [nextX,nextY-1].gType != "C") { //don't build around dead and or Other player
				if (mGrid [nextX,nextY-1].DDist == 999 || mGrid [nextX,nextY-1].DDist > (GetShortestLen (mGrid [nextX,nextY]) + 6)) { //not imagine how far it is to
					//go around them
						mGrid [nextX,nextY-1].DDist = GetShortestLen (mGrid [nextX,nextY]) + 6; //if a grid has been set to a low number overwrite it if new # is lower
						if (mGrid [nextX,nextY-1].gType == "P") {
							mGrid [nextX,nextY-1].DDist = mGrid [nextX,nextY-1].DDist - 11; //seems to work this adjusted lowers the number
							//a real far death may never be picked because it causes an endless loop if the number is too negative
						}
						retvalue = true;
				}
			}
			if (nextY +1 < Dim && mGrid [nextX,nextY+1].gType != "C") { //don't build around dead and or Other player
				if (mGrid [nextX,nextY+1].UDist == 999 || mGrid [nextX,nextY+1].UDist > (GetShortestLen (mGrid [nextX,nextY]) + 6)) { //not imagine how far it is to
					//go around them
						mGrid [nextX,nextY+1].UDist = GetShortestLen (mGrid [nextX,nextY]) + 6; //if a grid has been set to a low number overwrite it if new # is lower
						if (mGrid [nextX,nextY+1].gType == "P") {
							mGrid [nextX,nextY+1].UDist = mGrid [nextX,nextY+1].UDist - 11; //seems to work this adjusted lowers the number
							//a real far death may never be picked because it causes an endless loop if the number is too negative
						}
						retvalue = true;
				}
			}
			return retvalue;
		}

		/// <summary>
		/// Smallest of the four distances, preferring L, then U, D and R on ties; 999 when none is
		/// known.
		/// </summary>
		private int GetShortestLen (msGrid sGrid) {
			//find shortest distance to end.
			if (sGrid.LDist <= sGrid.RDist 
				&& sGrid.LDist <= sGrid.UDist 
				&& sGrid.LDist <= sGrid.DDist )	{		return(sGrid.LDist);
			} else if (sGrid.UDist <= sGrid.RDist 
				&& sGrid.UDist <= sGrid.LDist 
				&& sGrid.UDist <= sGrid.DDist ) {		return (sGrid.UDist);
			} else if (sGrid.DDist <= sGrid.RDist 
				&& sGrid.DDist <= sGrid.UDist 
				&& sGrid.DDist <= sGrid.RDist )	{		return (sGrid.DDist);
			} else {		return (sGrid.RDist);
			}
		}
		/// <summary>
		/// Returns 'Z' when all four are unset, otherwise the letter of the smallest with the same
		/// tie order; L and R change x and U and D change y in FindPath's walk.
		/// </summary>
		private char GetShortestDir (msGrid sGrid) {
			//from node to destination.
			if (sGrid.LDist == 999 && sGrid.UDist == 999 && sGrid.RDist == 999 && sGrid.DDist == 999)  {		return ('Z'); //ok
			} else if (sGrid.LDist <= sGrid.RDist && sGrid.LDist <= sGrid.UDist && sGrid.LDist <= sGrid.DDist )	{
				return ('L');
			} else if (sGrid.UDist <= sGrid.RDist && sGrid.UDist <= sGrid.LDist && sGrid.UDist <= sGrid.DDist ) {
				return ('U');
			} else if (sGrid.DDist <= sGrid.RDist && sGrid.DDist <= sGrid.UDist && sGrid.DDist <= sGrid.RDist )	{		
				return ('D');
			} else {
				return ('R');
			}
		}
	}
}
