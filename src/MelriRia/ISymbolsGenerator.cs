using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// For example, columns 5 and rows 3 give 5 arrays of 3 identifiers each.
	/// </summary>
	public interface ISymbolsGenerator
	{
		// item identifiers of the result, [column][row]
		string[][] generate(int columns, int rows, List<OddsData> odds);
	}
}
