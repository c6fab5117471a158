/*
 * Read-only indexer that returns a double score for a pair of characters.
 */
namespace Recar2.Algorithms
{
    public interface ICharSimilarityTable
    {
        double this[char char1, char char2] { get; }
    }
}
