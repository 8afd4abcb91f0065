/*
 * Builds the heading automaton that moves the walker one cell at a time. Its four states are the
 * current heading. Its actions move the position and keep a stack of the steps taken, so the
 * walker can retrace them later. WalkerManager sends it events, answers its variables from the top
 * of that stack and performs its actions.
 */
using AFC;
namespace MazeApp {
	public class Compas : SimpleAutomat {
		public Compas (int startY) :base("Компас") {
			Scheme.SuppressEvents(true);
			// Sets the initial heading; WalkerManager passes Form1.startY, so 1 to 4 starts facing
			// up, down, left or right.
			Scheme.StartY = startY;
			Scheme.AddState(1, "Движение вверх");
			Scheme.AddState(2, "Движение вниз");
			Scheme.AddState(3, "Движение влево");
			Scheme.AddState(4, "Движение вправо");
			Scheme.AddInfluence(1, "Выполнить шаг вверх");
			Scheme.AddInfluence(2, "Выполнить шаг вниз");
			Scheme.AddInfluence(3, "Выполнить шаг влево");
			Scheme.AddInfluence(4, "Выполнить шаг вправо");
			Scheme.AddInfluence(5, "Добавить в стек направление вверх");
			Scheme.AddInfluence(6, "Добавить в стек направление вниз");
			Scheme.AddInfluence(7, "Добавить в стек направление влево");
			Scheme.AddInfluence(8, "Добавить в стек направление вправо");
			Scheme.AddInfluence(9, "Удалить элемент с вершины стека");
			Scheme.AddEvent(1, "Требуется шаг вперед");
			Scheme.AddEvent(2, "Требуется поворот налево");
			Scheme.AddEvent(3, "Требуется поворот направо");
			Scheme.AddEvent(4, "Требуется вернуться");
			Scheme.AddVariable(1, "Предыдущий шаг - вверх");
			Scheme.AddVariable(2, "Предыдущий шаг - вниз");
			Scheme.AddVariable(3, "Предыдущий шаг - влево");
			Scheme.AddVariable(4, "Предыдущий шаг - вправо");
			// A forward step keeps the heading, moves one cell and pushes that direction; turns
			// only change the heading.
			Scheme.AddTransfer(1, 1, "e1", 1, new int[2] { 1, 5});
			Scheme.AddTransfer(2, 1, "e2", 3);
			Scheme.AddTransfer(3, 1, "e3", 4);
			Scheme.AddTransfer(4, 2, "e1", 2, new int[2] { 2, 6});
			Scheme.AddTransfer(5, 2, "e2", 4);
			Scheme.AddTransfer(6, 2, "e3", 3);
			Scheme.AddTransfer(7, 3, "e1", 3, new int[2] { 3, 7});
			Scheme.AddTransfer(8, 3, "e2", 2);
			Scheme.AddTransfer(9, 3, "e3", 1);
			Scheme.AddTransfer(10, 4, "e1", 4, new int[2] { 4, 8});
			Scheme.AddTransfer(11, 4, "e2", 1);
			Scheme.AddTransfer(12, 4, "e3", 2);
			// A return first turns toward the heading opposite the last pushed step, then steps
			// and pops. Facing up with last step left (x3), it turns right; with last step down
			// (x2), it steps up and pops.
			Scheme.AddTransfer(13, 1, "e4&(x1|x3)", 4);
			Scheme.AddTransfer(14, 1, "e4&x4", 3);
			Scheme.AddTransfer(15, 1, "e4&x2", 1, new int[2] { 1, 9});
			Scheme.AddTransfer(16, 2, "e4&(x2|x4)", 3);
			Scheme.AddTransfer(17, 2, "e4&x3", 4);
			Scheme.AddTransfer(18, 2, "e4&x1", 2, new int[2] { 2, 9});
			Scheme.AddTransfer(19, 3, "e4&(x3|x2)", 1);
			Scheme.AddTransfer(20, 3, "e4&x1", 2);
			Scheme.AddTransfer(21, 3, "e4&x4", 3, new int[2] { 3, 9});
			Scheme.AddTransfer(22, 4, "e4&(x4|x1)", 2);
			Scheme.AddTransfer(23, 4, "e4&x2", 1);
			Scheme.AddTransfer(24, 4, "e4&x3", 4, new int[2] { 4, 9});
			Scheme.SuppressEvents(false);
		}
	}
}
