using System.Collections;
using AFC;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AFC.Tests
{
	// Input calculator and output performer that answers from a table and records its calls.
	class Io: IInputVariableCalculator, IOutputInfluencePerformer
	{
		public Hashtable Values=new Hashtable();
		public int Calculations;
		public ArrayList Performed=new ArrayList();

		public bool ImplementsVariable(int x, Automat automat)
		{
			return Values.ContainsKey(x);
		}

		public bool CalculateVariable(int x, Automat automat, object eventContext, object automatContext)
		{
			Calculations++;
			return (bool)Values[x];
		}

		public bool ImplementsInfluence(int z, Automat automat)
		{
			return true;
		}

		public void PerformInfluence(int z, Automat automat, object eventContext, object automatContext)
		{
			Performed.Add(z);
		}
	}

	// An automat whose step asks the variable numbered as the event.
	class Asker: Automat
	{
		public Asker(): base("Вопрос"){}

		protected override bool run(int e)
		{
			return X(e);
		}
	}

	// A lamp that switches on while x1 holds and counts its switching in z1.
	class Lamp: SimpleAutomat
	{
		public bool Power;
		public int Switched;

		public Lamp(): base("Лампа")
		{
			Scheme.AddTransfer(1, 1, "e1&x1", 2, 1);
			Scheme.AddTransfer(2, 2, "e1&!x1", 1, 1);
		}

		public override bool ImplementsVariable(int x, Automat automat)
		{
			return x==1;
		}

		public override bool CalculateVariable(int x, Automat automat, object eventContext, object automatContext)
		{
			return Power;
		}

		public override bool ImplementsInfluence(int z, Automat automat)
		{
			return z==1;
		}

		public override void PerformInfluence(int z, Automat automat, object eventContext, object automatContext)
		{
			Switched++;
		}
	}

	public class AutomatTests
	{
		static Automat Create(Io io)
		{
			Automat a=new Automat("Автомат");
			a.AddInput(io);
			a.AddOutput(io);
			return a;
		}

		[Fact]
		public void RunFiresTransferWithItsInfluences()
		{
			Io io=new Io();
			io.Values[1]=true;
			using(Automat a=Create(io))
			{
				a.Scheme.AddTransfer(1, 1, "e1&x1", 2, 5);
				Assert.True(a.Run(1));
				Assert.Equal(2, a.Y);
				Assert.Equal(new object[] { 5 }, io.Performed.ToArray());
			}
		}

		[Fact]
		public void TransferRules()
		{
			Io io=new Io();
			io.Values[1]=false;
			using(Automat a=Create(io))
			{
				a.Scheme.AddState(3, "С входным воздействием", 9);
				a.Scheme.AddTransfer(1, 1, "e1", 2, 1);
				a.Scheme.AddTransfer(2, new int[] { 1, 4 }, "e1&!x1", 3, 2);
				a.Scheme.AddTransfer(3, 3, "e1&x1", 1);
				// A group transfer is tried before an ordinary one with a lower number.
				Assert.True(a.Run(1));
				Assert.Equal(3, a.Y);
				// The transfer's influences, then the entry influences of the target state.
				Assert.Equal(new object[] { 2, 9 }, io.Performed.ToArray());
				// No condition holds: no transfer, the state is kept.
				Assert.False(a.Run(1));
				Assert.False(a.Run(7));
				Assert.Equal(3, a.Y);
				Assert.Equal(2, io.Performed.Count);
				// A target the scheme does not list yet, as while the transfer holds back its notices
				TransferScheme t=a.Scheme.AddTransfer(4, 3, "e5", 1);
				t.SuppressEvents(true);
				t.YTo=8;
				Assert.True(a.Run(5));
				Assert.Equal(8, a.Y);
				Assert.NotNull(a.Scheme.FindState(8));
				// A negation before brackets covers the whole group.
				a.Scheme.AddTransfer(5, 8, "!(e5|e2)", 1);
				Assert.False(a.Run(2));
				Assert.True(a.Run(1));
			}
		}

		[Fact]
		public void CalculationModes()
		{
			Io io=new Io();
			io.Values[1]=true;
			using(Automat a=Create(io))
			{
				a.Scheme.AddTransfer(1, 1, "e1&x1&x1", 1);
				a.Run(1);
				Assert.Equal(2, io.Calculations);
				a.CalculationMode=CalculationMode.Cached;
				a.Run(1);
				a.Run(1);
				Assert.Equal(4, io.Calculations);
				// Computed ahead of the event, even for an event that asks no variable.
				a.CalculationMode=CalculationMode.PreCalculated;
				Assert.False(a.Run(2));
				Assert.Equal(5, io.Calculations);
				Assert.True(a.Run(1));
				Assert.Equal(6, io.Calculations);
			}
			using(Asker a=new Asker())
			{
				a.AddInput(io);
				a.Scheme.AddVariable(1, "В схеме");
				a.CalculationMode=CalculationMode.PreCalculated;
				Assert.True(a.Run(1));
				VariableNotPreCalculatedException exc=Assert.Throws<VariableNotPreCalculatedException>(() => a.Run(2));
				Assert.Equal(2, exc.X);
			}
		}

		[Fact]
		public void MissingCalculatorOrPerformerThrows()
		{
			using(Automat a=new Automat("Без входов"))
			{
				a.Scheme.AddTransfer(1, 1, "e1&x1", 2);
				a.Scheme.AddTransfer(2, 1, "e2", 2, 3);
				Assert.Equal(1, Assert.Throws<VariableNotImplementedException>(() => a.Run(1)).X);
				Assert.Equal(3, Assert.Throws<InfluenceNotImplementedException>(() => a.Run(2)).Z);
			}
		}

		[Fact]
		public void ConditionParsing()
		{
			ConditionNode c=new ConditionNode("x1&!e2|x3");
			Assert.Equal(ConditionType.OrCondition, c.ConditionType);
			Assert.Equal(ConditionType.AndCondition, c.Left.ConditionType);
			Assert.Equal(ValueNodeType.Event, c.Left.Right.ValueNodeType);
			Assert.True(c.Left.Right.NegValue);
			Assert.Equal(3, c.Right.Value);
			Assert.Equal(new object[] { 1, 3 }, new ArrayList(c.UsedVariables).ToArray());
			Assert.Equal(new object[] { 2 }, new ArrayList(c.UsedEvents).ToArray());
			Assert.Equal(ConditionType.AndCondition, new ConditionNode("x1&(e2|x3)").ConditionType);
			foreach(string bad in new string[] { "", "x", "x1&", "e1|y" })
				Assert.Throws<InvalidConditionException>(() => new ConditionNode(bad));
			Assert.Throws<InvalidConditionException>(() => new TransferScheme(1, 1, "e1&", 2));
			Assert.Throws<InvalidYFromException>(() => new TransferScheme(1, new int[0], "e1", 2));
		}

		[Fact]
		public void SchemePlaceholdersRemovalAndClone()
		{
			AutomatScheme s=new AutomatScheme(1);
			int changes=0;
			s.OnChanged+=delegate { changes++; };
			s.AddTransfer(1, 1, "e3&x4", 5, 6);
			Assert.Equal(1, changes);
			Assert.Equal("Без имени", s.FindState(5).Description);
			Assert.NotNull(s.FindEvent(3));
			Assert.NotNull(s.FindInfluence(6));
			s.AddVariable(4, "Датчик");
			// A variable still used by a transfer comes straight back unnamed.
			s.RemoveVariable(4);
			Assert.Equal("Без имени", s.FindVariable(4).Description);
			s.RemoveTransfer(1);
			s.RemoveVariable(4);
			Assert.Null(s.FindVariable(4));

			s.AddTransfer(2, 1, "e3", 5);
			s.AddState(7, "Конец", 6);
			AutomatScheme copy=(AutomatScheme)s.Clone();
			Assert.Equal(s.States.Count, copy.States.Count);
			Assert.Equal("e3", copy.FindTransfer(2).Condition);
			copy.FindState(7).Influences.Add(8);
			Assert.NotNull(copy.FindInfluence(8));
			Assert.Null(s.FindInfluence(8));
			Assert.Equal(1, s.FindState(7).Influences.Count);
		}

		class Watcher: IAutomatWatcher
		{
			public ArrayList Log=new ArrayList();

			public void AutomatRegistered(string name)
			{
				Log.Add("+"+name);
			}

			public void AutomatUnregistered(string name)
			{
				Log.Add("-"+name);
			}
		}

		[Fact]
		public void Registry()
		{
			AutomatDispatcher d=AutomatDispatcher.CreateInstance();
			Watcher w=new Watcher();
			d.AddAutomatWatcher(w);
			Automat a=new Automat("t5");
			Automat b=new Automat("t5");
			Assert.Equal("t-6", b.Name);
			Assert.Same(b, d.GetAutomat("t-6"));
			Assert.Throws<RepeatedAutomatRegistrationException>(() => d.RegisterAutomat(a));
			Assert.Throws<NullAutomatRegistrationException>(() => d.RegisterAutomat(null));
			a.Dispose();
			b.Dispose();
			Assert.Throws<NameNotFoundException>(() => d.GetAutomat("t5"));
			Assert.Throws<AutomatNotFoundException>(() => a.Dispose());
			Assert.Equal(new object[] { "+t5", "+t-6", "-t5", "-t-6" }, w.Log.ToArray());
			d.RemoveAutomatWatcher(w);
			Assert.Throws<WatcherNotFoundException>(() => d.RemoveAutomatWatcher(w));
		}

		[Fact]
		public void SimpleAutomatOverridesDriveRun()
		{
			using(Lamp lamp=new Lamp())
			{
				Assert.False(lamp.Run(1));
				lamp.Power=true;
				Assert.True(lamp.Run(1));
				Assert.Equal(2, lamp.Y);
				Assert.Equal(1, lamp.Switched);
			}
		}
	}
}
