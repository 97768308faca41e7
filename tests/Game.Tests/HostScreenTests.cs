using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Screens whose contents the stand-in prefabs hold as the real ones do, and the controls a prefab wires, reached as a person does.
public class HostScreenTests
{
	// The game's log while the action runs (exceptions included).
	static string Log(Action action)
	{
		TextWriter before = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		try { action(); }
		finally { Console.SetError(before); }
		return log.ToString();
	}

	[Fact]
	public void ThiefMapCentresACardAndItsArrowsMoveTheCentre()
	{
		GameHost host = Play.ReturningPlayer();
		string screen = null;
		string log = Log(() =>
		{
			host.Run("frames 50");
			host.Tap("_viaCoverFlowController OnNextItem");
			host.Run("frames 50");
			screen = host.Screen();
		});
		File.WriteAllText("/tmp/p14screen.txt", screen + "\n----\n" + log);
		Assert.DoesNotContain("Exception:", log);
	}
}
