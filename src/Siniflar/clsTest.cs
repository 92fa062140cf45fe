/*
 * Declares an empty class that only inherits what BaseClass provides.
 */
namespace AdminLogoObjectService.Siniflar
{
    public class clsTest:BaseClass
    {
    }
}
