// The SAP Business One languages that the production-planning code tells apart (names of persons).
namespace BxDALforSBODIAPI
{
	/// <summary>Values as the SAP language codes.</summary>
	public enum SBODIVVLanguageEnum
	{
		English = 3,
		German = 9,
		Italian = 13,
		Hungarian = 14,
		French = 22
	}
}
