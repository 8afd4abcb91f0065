using System;
using AFC;
using System.Drawing;
using System.Collections;
namespace MazeApp {
	public class WalkerManagerException: Exception {
		public WalkerManagerException(string s) : base(s) {}
	}
	/// <summary>
	/// Class for control of both automats
	/// </summary>
	public partial class WalkerManager : IInputVariableCalculator, IOutputInfluencePerformer, IDisposable {
		private Walker m_Walker;
		private Compas m_Compas;
		// Matrix size in cells
		private System.Drawing.Size m_MatrixSize;
		// Cell size in pixels
		private System.Drawing.Size m_CellSize;
		// Maze representation matrix
		private Item[,] m_Matrix;
		// List of prises
		private ArrayList m_Prises;
		// Color brushes <Item, Brush>
		private Hashtable m_Brushes;
		// Coordinates of start point
		private Point m_StartPos;
		// Coordinates of a walker
		private Point m_WalkerPos;
		// Is a walker loaded with a prise?
		private bool m_Loaded;
		// Is the maze completed?
		private bool m_Finished;
		// The stack of walker
		private ArrayList m_Stack;
		// The stack of going back
		private ArrayList	m_ReturnStack;
		// The main stack of walker
		private ArrayList m_RealStack;
		// Color brushes
		private Brush	m_WalkerBrush;
		private Pen		m_PrisePen;
		private Brush	m_LoadedWalkerBrush;
		private Pen		m_WalkerPen;
		// Graphic context
		private Graphics m_Graphics;

		// Is the maze completed
		public bool Finished { get { return m_Finished; } }
		// Read the maze from a file and create both automats
		public WalkerManager(Size cellSize, Graphics graphics, string fileName) {
			if (fileName == null)
				throw new WalkerManagerException("Лабиринт еще не был прочитан");
			try {
				using (System.IO.StreamReader sr = new System.IO.StreamReader(fileName)) {
					m_MatrixSize = new Size(ReadInt(sr), ReadInt(sr));
					m_StartPos = new Point(ReadInt(sr), ReadInt(sr));
					m_Prises = new ArrayList();
					for (int n = ReadInt(sr); n > 0; n--)
						m_Prises.Add(new Point(ReadInt(sr), ReadInt(sr)));
					m_Matrix = new Item[m_MatrixSize.Width, m_MatrixSize.Height];
					for (int y = 0; y < m_MatrixSize.Height; y++)
						for (int x = 0; x < m_MatrixSize.Width; x++) {
							m_Matrix[x, y] = (Item)ReadInt(sr);
							if (m_Matrix[x, y] > Item.Empty) // Only walls and free cells are read
								throw new FormatException();
						}
					m_Matrix[m_StartPos.X, m_StartPos.Y] = Item.Start;
				}
			}
			catch (Exception) {
				throw new WalkerManagerException("Ошибка чтения лабиринта из файла " + fileName);
			}
			m_CellSize = cellSize;
			m_Graphics = graphics;
			m_WalkerPos = m_StartPos;
			m_Stack = new ArrayList();
			m_Brushes = new Hashtable();
			m_Brushes[Item.Wall] = new SolidBrush(Color.DimGray);
			m_Brushes[Item.Empty] = new SolidBrush(Color.White);
			m_Brushes[Item.Visited] = new SolidBrush(Color.LightYellow);
			m_Brushes[Item.Start] = new SolidBrush(Color.LightGreen);
			m_WalkerBrush = new SolidBrush(Color.Blue);
			m_LoadedWalkerBrush = new SolidBrush(Color.Red);
			m_PrisePen = new Pen(Color.Goldenrod, 3);
			m_WalkerPen = new Pen(Color.Black);
			m_Walker = new Walker();
			m_Compas = new Compas(Form1.startY);
			m_Walker.AddInput(this);
			m_Walker.AddOutput(this);
			m_Compas.AddInput(this);
			m_Compas.AddOutput(this);
		}
		// Draw the whole maze, the prises and the walker
		public void Draw() {
			// Clear all, so nothing of a larger maze drawn before is left
			m_Graphics.Clear(SystemColors.Control);
			for (int x = 0; x < m_MatrixSize.Width; x++)
				for (int y = 0; y < m_MatrixSize.Height; y++)
					m_Graphics.FillRectangle((Brush)m_Brushes[m_Matrix[x, y]], CellRect(new Point(x, y)));
			foreach (Point p in m_Prises) {
				Rectangle r = CellRect(p);
				r.Inflate(-3, -3);
				m_Graphics.DrawEllipse(m_PrisePen, r);
			}
			Rectangle w = CellRect(m_WalkerPos);
			w.Inflate(-2, -2);
			m_Graphics.FillEllipse(m_Loaded ? m_LoadedWalkerBrush : m_WalkerBrush, w);
			m_Graphics.DrawEllipse(m_WalkerPen, w);
		}
		// Rectangle of a cell in pixels
		private Rectangle CellRect(Point p) {
			return new Rectangle(p.X * m_CellSize.Width, p.Y * m_CellSize.Height, 
				m_CellSize.Width, m_CellSize.Height);
		}
		// Free resources: both automats, the graphic context handed in, the brushes and pens
		public void Dispose() {
			m_Walker.Dispose();
			m_Compas.Dispose();
			m_Graphics.Dispose();
			foreach (Brush brush in m_Brushes.Values)
				brush.Dispose();
			m_WalkerBrush.Dispose();
			m_LoadedWalkerBrush.Dispose();
			m_PrisePen.Dispose();
			m_WalkerPen.Dispose();
		}
		// Initialize walkers according to current maze and walkers position
		public void Next() {
			// Event priority: prize cell, then start, then open cell; a wall cell sends no event.
			if (m_Prises.Contains(m_WalkerPos)) // Walker stands near prise
				m_Walker.Run(3);
			else
				if (m_WalkerPos.Equals(m_StartPos)) // Walker stands near start
					m_Walker.Run(1);
				else // Walker stands on open area
					if ((m_Matrix[m_WalkerPos.X, m_WalkerPos.Y] == Item.Empty) ||	// Walker stands on a new area
					(m_Matrix[m_WalkerPos.X, m_WalkerPos.Y] == Item.Visited))	// Walker stands on a pass area
						m_Walker.Run(2);
			// Mark new area
			if (m_Matrix[m_WalkerPos.X, m_WalkerPos.Y] == Item.Empty) 
				m_Matrix[m_WalkerPos.X, m_WalkerPos.Y] = Item.Visited;
		}
		// Reader procedure
		private int ReadInt(System.IO.StreamReader sr) {
			// Skips every non-digit first, so text between numbers acts as a comment; negative
			// numbers lose their sign.
			string res = "";
			char c = 'x';
			// Pass comments; the stream ending before a number is an error
			while ((c < '0') || (c > '9')) {
				if (sr.EndOfStream)
					throw new System.IO.EndOfStreamException();
				c = (char)sr.Read();
			}
			// Read up a number
			while ((c >= '0') && (c <= '9')) {
				res += c;
				// At end of stream Read returns -1, which casts to a non-digit char and ends the
				// number.
				c = (char)sr.Read();
			}
			return Convert.ToInt32(res);
		}

		// Implementation of the interface IInputVariableCalculator
		bool IInputVariableCalculator.ImplementsVariable(int x, Automat automat) {
			if (automat == m_Walker)
				return ((x >= 1) && (x <= 4));
			else 
				if (automat == m_Compas)
					return ((x >= 1) && (x <= 4));
				else
					return false;
		}

		bool IInputVariableCalculator.CalculateVariable(int x, Automat automat, object eventContext,
			object automatContext) {
			if (automat == m_Walker) { // For walker
				// Free-cell tests read neighbours without bounds checks; the maze needs a wall
				// border so that index minus one or plus one stays inside the matrix.
				if (x == 1) // Forward cell is free
					return (((m_Compas.Y == 1) && (m_Matrix[m_WalkerPos.X, m_WalkerPos.Y - 1] == Item.Empty)) ||		// Look up
						((m_Compas.Y == 2) && (m_Matrix[m_WalkerPos.X, m_WalkerPos.Y + 1] == Item.Empty)) || 		// Look down
						((m_Compas.Y == 3) && (m_Matrix[m_WalkerPos.X - 1, m_WalkerPos.Y] == Item.Empty)) ||		// Look left
						((m_Compas.Y == 4) && (m_Matrix[m_WalkerPos.X + 1, m_WalkerPos.Y] == Item.Empty)));		// Look right
				if (x == 2) // Left cell is free
					return (((m_Compas.Y == 1) && (m_Matrix[m_WalkerPos.X - 1, m_WalkerPos.Y] == Item.Empty)) ||	// Look up
						((m_Compas.Y == 2) && (m_Matrix[m_WalkerPos.X + 1, m_WalkerPos.Y] == Item.Empty)) ||	// Look down
						((m_Compas.Y == 3) && (m_Matrix[m_WalkerPos.X, m_WalkerPos.Y + 1] == Item.Empty)) ||	// Look left
						((m_Compas.Y == 4) && (m_Matrix[m_WalkerPos.X, m_WalkerPos.Y - 1] == Item.Empty)));	// Look right
				if (x == 3) // Right cell is free
					return (((m_Compas.Y == 1) && (m_Matrix[m_WalkerPos.X + 1, m_WalkerPos.Y] == Item.Empty)) ||	// Look up
						((m_Compas.Y == 2) && (m_Matrix[m_WalkerPos.X - 1, m_WalkerPos.Y] == Item.Empty)) ||	// Look down
						((m_Compas.Y == 3) && (m_Matrix[m_WalkerPos.X, m_WalkerPos.Y - 1] == Item.Empty)) ||	// Look left
						((m_Compas.Y == 4) && (m_Matrix[m_WalkerPos.X, m_WalkerPos.Y + 1] == Item.Empty)));	// Look right
				if (x == 4) // Stack is empty
					return (m_Stack.Count == 0);
			}
			if (automat == m_Compas)  // For compass
				return (x == Top);
			return false;
		}
		
		// Implementation of the interface IOutputInfluencePerformer
		bool IOutputInfluencePerformer.ImplementsInfluence(int z, Automat automat) {
			if (automat == m_Compas)
				return ((z >= 1) && (z <= 9));
			else
				if (automat == m_Walker)
					return ((z >= 1) && (z <= 10));
				else
					return false;
		}

		void IOutputInfluencePerformer.PerformInfluence(int z, Automat automat, object eventContext,
			object automatContext) {
			if (automat == m_Compas) { // For compass
				if (z == 1) // Direct move up
					m_WalkerPos.Y--;
				if (z == 2) // Direct move down
					m_WalkerPos.Y++;
				if (z == 3) // Direct move left
					m_WalkerPos.X--;
				if (z == 4) // Direct move right
					m_WalkerPos.X++;
				if (z == 5) 
					Push(1);
				if (z == 6) 
					Push(2);
				if (z == 7) 
					Push(3);
				if (z == 8) 
					Push(4);
				if (z == 9) 
					Pop();
			}
			if (automat == m_Walker) { // For walker
				if (z == 1) // Command a compass to move forward
					m_Compas.Run(1);
				if (z == 2) // Command a compass to go left
					m_Compas.Run(2);
				if (z == 3) // Command a compass to go right
					m_Compas.Run(3);
				if (z == 4) // Command a compass to returm
					m_Compas.Run(4);
				if ((z == 5) && m_Prises.Contains(m_WalkerPos)) {	// Take a prise
					m_Prises.Remove(m_WalkerPos);
					m_Loaded = true;
				}
				if ((z == 6) && (m_WalkerPos.Equals(m_StartPos)) && m_Loaded) // Put a prise
					m_Loaded = false;
				if (z == 7) // Finish the maze processing
					m_Finished = true;
				if (z == 8) { // Create the return stack
					// Swap the path for a return path: the reversed stack with each direction
					// flipped (1 and 2, 3 and 4). Example: path [1,4] (up, right) becomes [3,2] as
					// stored; popping from the end goes down, then left, back to start.
					m_RealStack = (ArrayList)m_Stack.Clone();
						// Remember the main stack
					m_ReturnStack = (ArrayList)m_Stack.Clone();
						// Create the return stack as copy of main stack
					m_ReturnStack.Reverse();
						// And reflect it
					for (int i = 0; i < m_ReturnStack.Count; i++) // And change its elements
						if (m_ReturnStack[i].Equals(1))
							m_ReturnStack[i] = 2;
						else
							if (m_ReturnStack[i].Equals(2))
							m_ReturnStack[i] = 1;
						else
							if (m_ReturnStack[i].Equals(3))
							m_ReturnStack[i] = 4;
						else
							if (m_ReturnStack[i].Equals(4))
							m_ReturnStack[i] = 3;
				}
				if (z == 9) // Initialize the main stack with return stack
					m_Stack = (ArrayList)m_ReturnStack.Clone();
				if (z == 10) // Initialize the main stack with remembered stack
					m_Stack = (ArrayList)m_RealStack.Clone();
			}
		}
		// Function for push elemnt to the main stack
		private void Push(int i) {
			m_Stack.Add(i);
		}
		// Function for observe the top element in the main stack
		private int Top {
			get {
				if (m_Stack.Count > 0)
					return (int)m_Stack[m_Stack.Count - 1];
				else 
					return -1;
			}
		}

		// Function for pop the top element in the main stack
		private void Pop() {
			// Throws on an empty stack; Compas pops only after matching Top, which is -1 when
			// empty.
			m_Stack.RemoveAt(m_Stack.Count - 1);
		}
	}
}
