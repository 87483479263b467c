/*
 * Carries one choice offered when adding a pool to a miner: its display name, type label and ID
 * kept as a string.
 */
using System;

namespace CaldeRia.Entities.WebModels
{
    public class AddPoolModel
    {
        public AddPoolModel()
        {
        }

        public string Name { get; set; }
        public string Type { get; set; }
        public string Id { get; set; }
    }
}
