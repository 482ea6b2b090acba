/*
 * Declares an empty class with no members.
 */
namespace Bime {
    public class ResourceDictionaryFirstPage {
    }
}
