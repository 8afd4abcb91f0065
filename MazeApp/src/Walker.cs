/*
 * Builds the maze-search automaton, which picks each move from the current cell (start, free or
 * prize) and from which neighbours are still unvisited. It hands the moves to the heading
 * automaton. It searches, backtracks at dead ends, carries each prize to the start and then
 * replays the path back to the prize cell.
 */
using AFC;
namespace MazeApp {
	public class Walker : SimpleAutomat {
		public Walker() : base("Путешественник") {
			Scheme.SuppressEvents(true);
			Scheme.AddState(1, "Поиск приза");
			Scheme.AddState(2, "Возврат к перекрестку");
			Scheme.AddState(3, "Возврат приза в стартовую клетку");
			Scheme.AddState(4, "Возврат в клетку нахождения приза");
			Scheme.AddEvent(1, "Оказался в стартовой клетке");
			Scheme.AddEvent(2, "Оказался в своодной клетке");
			Scheme.AddEvent(3, "Оказался в клетке с призом");
			Scheme.AddVariable(1, "Спереди свободно");
			Scheme.AddVariable(2, "Слева свободно");
			Scheme.AddVariable(3, "Справа свободно");
			Scheme.AddVariable(4, "Стек пуст");
			Scheme.AddInfluence(1, "Сделать шаг вперед");
			Scheme.AddInfluence(2, "Повернуть налево");
			Scheme.AddInfluence(3, "Повернуть направо");
			Scheme.AddInfluence(4, "Вернуться");
			Scheme.AddInfluence(5, "Взять приз");
			Scheme.AddInfluence(6, "Положить приз");
			Scheme.AddInfluence(7, "Закончить работу");
			Scheme.AddInfluence(8, "Сформировать стек возврата и запомнить текущий");
			Scheme.AddInfluence(9, "Подставить стек возврата");
			Scheme.AddInfluence(10, "Восстановить исходный стек");
			Scheme.StartY = 1;
			Scheme.AddTransfer(1, 1, "(e1|e2)&x1", 1, new int[1]{1});
			Scheme.AddTransfer(2, 1, "(e1|e2)&!x1&x2", 1, new int[1]{2});
			Scheme.AddTransfer(3, 1, "(e1|e2)&!x1&x3", 1, new int[1]{3});
			Scheme.AddTransfer(4, 1, "e3", 3, new int[2]{5, 8});
			// A dead end on a free cell switches to backtracking; backtracking that reaches the
			// start with no way on ends the work.
			Scheme.AddTransfer(5, 1, "e2&!x1&!x2&!x3", 2);
			Scheme.AddTransfer(6, 2, "e1&!x1&!x2&!x3", 2, new int[1]{7});
			Scheme.AddTransfer(7, 2, "(e1|e2)&(x1|x2|x3)", 1);
			Scheme.AddTransfer(8, 2, "e2&!x1&!x2&!x3", 2, new int[1]{4});
			Scheme.AddTransfer(9, 3, "e2", 3, new int[1]{4});
			// At the start the prize is dropped and the reversed stack is swapped in, so returns
			// replay the path to the prize; when it empties, the saved stack is restored.
			Scheme.AddTransfer(10, 3, "e1", 4, new int[2]{6,9});
			Scheme.AddTransfer(11, 4, "!x4", 4, new int[1]{4});
			Scheme.AddTransfer(12, 4, "x4", 1, new int[1]{10});
			Scheme.SuppressEvents(false);
		}
	}
}
