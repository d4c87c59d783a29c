using System;

namespace pririvia
{
	/// <summary>
	/// A channel whose receive and send operations complete through reused result objects.
	/// </summary>
	internal interface npcug
	{
		nioda<int> jmdxm(ArraySegment<byte> data);

		nioda<int> jvedg(ArraySegment<byte> data);
	}
}
