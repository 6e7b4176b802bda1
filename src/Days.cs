/*
 * Seven weekdays from Monday, with underlying values zero through six.
 */
namespace Metroclass
{
    public enum Days
    {
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday
    }
}
