/*
 * Choice between FirstGood and ProcessAll, each tied to a string id inside the ZoneSearchMethod
 * localization scope.
 */
using Dalledor.Localization;

namespace Recar2.Algorithms
{
    [LocalizationScope("Recar2.RecogStencil.ZoneSearchMethod")]
    public enum ZoneSearchMethod
    {
        [StringId("FirstGood")]
        FirstGood = 0,

        [StringId("ProcessAll")]
        ProcessAll = 1,
    }
}
