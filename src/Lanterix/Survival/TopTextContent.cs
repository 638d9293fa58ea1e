/*
 * Text content type that adds no behaviour of its own.
 */
namespace RG.Lanterix.Survival
{
    public class TopTextContent : TextContent
    {
    }
}
