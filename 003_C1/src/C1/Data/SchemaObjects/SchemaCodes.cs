/*
 * Defines a fixed set of integer message codes as static read-only fields, grouped by hundreds
 * from 0 up to 1000, and gathers them into one array exposed through AllCodes, so callers can go
 * through every code without naming each field. The array is built from the fields themselves, so
 * its contents depend on those fields being initialized first.
 */
namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Holds the message codes used by the schema design-time services.
	/// </summary>
	internal class SchemaCodes
	{
		/// <summary>
		/// Returns the shared array itself rather than a copy, so a caller that writes to an
		/// element changes what every later caller of AllCodes sees. The array holds 72 entries in
		/// ascending order, from 0 to 1000.
		/// </summary>
		internal static int[] AllCodes
		{
			get
			{
				return _allCodes;
			}
		}

		static internal readonly string NotInstantiableMessage = "SchemaManager class cannot be instantiated directly";

		/// <summary>
		/// The codes are static readonly rather than const, so they are set during type
		/// initialization and cannot be used as case labels in a switch statement; callers have to
		/// compare them with if tests or look them up in AllCodes.
		/// </summary>
		static internal readonly int Code0		= 0;
		static internal readonly int Code100	= 100;
		static internal readonly int Code101	= 101;
		static internal readonly int Code102	= 102;
		static internal readonly int Code103	= 103;
		static internal readonly int Code104	= 104;
		static internal readonly int Code105	= 105;
		static internal readonly int Code106	= 106;
		static internal readonly int Code107	= 107;
		static internal readonly int Code108	= 108;
		static internal readonly int Code109	= 109;
		static internal readonly int Code110	= 110;
		static internal readonly int Code111	= 111;
		static internal readonly int Code112	= 112;
		static internal readonly int Code113	= 113;
		static internal readonly int Code114	= 114;
		static internal readonly int Code115	= 115;
		static internal readonly int Code116	= 116;
		static internal readonly int Code117	= 117;
		static internal readonly int Code118	= 118;
		static internal readonly int Code119	= 119;
		static internal readonly int Code120	= 120;
		static internal readonly int Code121	= 121;
		static internal readonly int Code122	= 122;
		static internal readonly int Code123	= 123;
		static internal readonly int Code124	= 124;
		static internal readonly int Code125	= 125;
		static internal readonly int Code126	= 126;
		static internal readonly int Code200	= 200;
		static internal readonly int Code201	= 201;
		static internal readonly int Code202	= 202;
		static internal readonly int Code203	= 203;
		static internal readonly int Code204	= 204;
		static internal readonly int Code205	= 205;
		static internal readonly int Code206	= 206;
		static internal readonly int Code207	= 207;
		static internal readonly int Code208	= 208;
		static internal readonly int Code209	= 209;
		static internal readonly int Code210	= 210;
		static internal readonly int Code211	= 211;
		static internal readonly int Code212	= 212;
		static internal readonly int Code213	= 213;
		static internal readonly int Code214	= 214;
		static internal readonly int Code300	= 300;
		static internal readonly int Code301	= 301;
		static internal readonly int Code302	= 302;
		static internal readonly int Code303	= 303;
		static internal readonly int Code304	= 304;
		static internal readonly int Code305	= 305;
		static internal readonly int Code306	= 306;
		static internal readonly int Code307	= 307;
		static internal readonly int Code308	= 308;
		static internal readonly int Code309	= 309;
		static internal readonly int Code310	= 310;
		static internal readonly int Code311	= 311;
		static internal readonly int Code400	= 400;
		static internal readonly int Code401	= 401;
		static internal readonly int Code402	= 402;
		static internal readonly int Code403	= 403;
		static internal readonly int Code500	= 500;
		static internal readonly int Code501	= 501;
		static internal readonly int Code502	= 502;
		static internal readonly int Code600	= 600;
		static internal readonly int Code601	= 601;
		static internal readonly int Code602	= 602;
		static internal readonly int Code700	= 700;
		static internal readonly int Code701	= 701;
		static internal readonly int Code702	= 702;
		static internal readonly int Code800	= 800;
		static internal readonly int Code801	= 801;
		static internal readonly int Code802	= 802;
		/// <summary>
		/// Code1000 is the last field and the highest value. A new code needs both a field here and
		/// an entry in _allCodes, because the array lists the fields by hand.
		/// </summary>
		static internal readonly int Code1000	= 1000;

		/// <summary>
		/// Static field initializers run in textual order, so this array must stay below the code
		/// fields. If it were placed above them, it would capture each field's default of 0 instead
		/// of its real value. Each of the 72 code fields appears in it exactly once.
		/// </summary>
		private static int[] _allCodes = new int[]
			{Code0, Code100, Code101, Code102, Code103, Code104, Code105, Code106, Code107, Code108,
				Code109, Code110, Code111, Code112, Code113, Code114, Code115, Code116, Code117, Code118,
				Code119, Code120, Code121, Code122, Code123, Code124, Code125, Code126,
				Code200, Code201, Code202, Code203, Code204, Code205, Code206, Code207, Code208, Code209,
				Code210, Code211, Code212, Code213, Code214,
				Code300, Code301, Code302, Code303, Code304, Code305, Code306, Code307, Code308, Code309,
				Code310, Code311,
				Code400, Code401, Code402, Code403,
				Code500, Code501, Code502,
				Code600, Code601, Code602,
				Code700, Code701, Code702,
				Code800, Code801, Code802,
				Code1000
			};
	}
}
