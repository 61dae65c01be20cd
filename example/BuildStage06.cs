using System.Collections.Generic;
using UnityEngine;

public static partial class Builders
{
	static void BuildStage06()
	{
		throw new System.NotImplementedException();
	}
}
