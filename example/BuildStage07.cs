using System.Collections.Generic;
using UnityEngine;

public static partial class Builders
{
	static void BuildStage07()
	{
		throw new System.NotImplementedException();
	}
}
