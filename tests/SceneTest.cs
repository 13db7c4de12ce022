using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The engine stand-in's state is static: every test ends by quitting, so the next starts from an
/// empty scene.
/// </summary>
public abstract class SceneTest : IDisposable
{
	public virtual void Dispose()
	{
		Frames.Quit();
	}
}
