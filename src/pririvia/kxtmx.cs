using Rebex.IO;

namespace pririvia
{
	/// <summary>
	/// Converts the transfer engine's reactions to the public reaction and overwrite condition.
	/// </summary>
	internal static class kxtmx
	{
		/// <summary>
		/// Converts a reaction.
		/// </summary>
		public static TransferProblemReaction labgd(yyfmw reaction)
		{
			return qltvz(reaction);
		}

		/// <summary>
		/// Converts a set of reactions; the overwrite reactions all become <see cref="TransferProblemReaction.Overwrite"/>.
		/// </summary>
		public static TransferProblemReaction qltvz(yyfmw reactions)
		{
			TransferProblemReaction result = 0;
			if ((reactions & yyfmw.Fail) != 0)
				result |= TransferProblemReaction.Fail;
			if ((reactions & yyfmw.Skip) != 0)
				result |= TransferProblemReaction.Skip;
			if ((reactions & yyfmw.Retry) != 0)
				result |= TransferProblemReaction.Retry;
			if ((reactions & yyfmw.qoatn) != 0)
				result |= TransferProblemReaction.Rename;
			if ((reactions & (yyfmw.Overwrite | yyfmw.OverwriteOlder | yyfmw.OverwriteDifferentSize)) != 0)
				result |= TransferProblemReaction.Overwrite;
			return result;
		}

		/// <summary>
		/// Returns the condition of an overwrite reaction.
		/// </summary>
		public static OverwriteCondition ngskp(yyfmw reaction)
		{
			switch (reaction)
			{
				case yyfmw.OverwriteOlder:
					return OverwriteCondition.Older;
				case yyfmw.OverwriteDifferentSize:
					return OverwriteCondition.SizeDiffers;
				default:
					return OverwriteCondition.None;
			}
		}
	}
}
