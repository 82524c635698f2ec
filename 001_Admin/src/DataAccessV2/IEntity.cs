/*
 * Declares IEntity with no members, so implementing it adds no obligations.
 */
namespace DataAccessV2
{
    public interface IEntity
    {
    }
}
