/*
 * A data object that pairs a date with a message string.
 */
using System;

namespace Jet.Entities
{
    class Summary
    {
        public DateTime date { get; set; }
        public string message { get; set; }
    }
}
