/*
 * Defines a condition record as an Item: a description exposed with change notification, and a
 * flow graph read through BaseFlowGraphConverter.
 */
using Fenratro.Data.Converter;
using Fenratro.Flow;
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace Fenratro.Data
{
    [Fenratro.Flow.Description("條件")]
    public class Condition : Item
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FileHelpers.FieldOrder(10)]
        private string _description;

        [FileHelpers.FieldOrder(10)]
        [DisplayName("描述")]
        public string Description
        {
            get => _description;
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal)) return;
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// The graph field has no public property, so it is reached only through the file mapping
        /// or from within this class.
        /// </summary>
        [FileHelpers.FieldOrder(30)]
        [DisplayName("條件")]
        [FileHelpers.FieldConverter(typeof(BaseFlowGraphConverter))]
        BaseFlowGraph graph;
    }
}
