/*
 * A data object that carries a single message string.
 */
namespace Jet.Entities
{
    class Information
    {
        public string message { get; set; }

    }
}
