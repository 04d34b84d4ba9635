/*
 * Runs the whole program once from a reset host and expects exit code zero.
 */
using UnityEngine;
using Xunit;

public class SmokeTests
{
	[Fact]
	public void ExampleRunsToTheEnd()
	{
		Host.Reset();
		Assert.Equal(0, Program.Main());
	}
}
