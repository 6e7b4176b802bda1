/*
 * Requires implementing models to expose a readable, writable integer Id.
 */
namespace Metroclass
{
    public interface IBaseModel
    {
        int Id { get; set; }
    }
}
