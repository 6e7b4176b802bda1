/*
 * Exposes one static resource-string instance through a property, so every XAML binding to it
 * looks up localized text from the same object.
 */
namespace Metroclass
{
    public class LocalizedStrings
    {
        public LocalizedStrings()
        {

        }

        private static Metroclass.Res.Lang res = new Metroclass.Res.Lang();

        public Metroclass.Res.Lang Res
        {
            get { return res; }
        }
    }
}
