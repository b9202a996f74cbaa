/*
 * Runs the game assembly's entry point on a fresh temporary directory with console output
 * captured, restores Console.Out in finally, then checks the log shows a second turn, an attack
 * preview, a death and victory.
 */
using System;
using System.IO;
using Xunit;

public class ExampleTests
{
	[Fact]
	public void TheExamplePlaysTheBattleToVictoryByClicks()
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try { typeof(BattleLevel).Assembly.EntryPoint.Invoke(null, new object[] { new[] { Directory.CreateTempSubdirectory("game").FullName } }); }
		finally { Console.SetOut(console); }
		string text = output.ToString();
		Assert.Contains("== Turn 2 ==", text);
		Assert.Contains("attack preview: Attack result", text);
		Assert.Contains("- dead", text);
		Assert.Contains("Victory!", text);
	}
}
