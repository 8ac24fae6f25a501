using Altova;
using Altova.Types;
namespace PrinterModel
{
	// type information of the PrinterModel schema's simple types
	public class PrinterModel_TypeInfo
	{
		// indices of the types in binder.Types
		public const int _altova_ti_altova_nameType2 = 0;
		public const int _altova_ti_altova_nameType3 = 1;

		public static readonly TypeInfoBinder binder = new TypeInfoBinder(new TypeInfo[]
		{
			new TypeInfo("nameType2"),
			new TypeInfo("nameType3"),
		});
	}
}
