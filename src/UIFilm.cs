/*
 * Film window that only forwards setup and teardown to its base class.
 */
using UnityEngine;

public class UIFilm : BaseUIFilm
{
	protected override void Initialite()
	{
		base.Initialite();
	}

	protected override void Terminate()
	{
		base.Terminate();
	}
}
