/*
 * Wraps an expression loaded from a table row, with a remark and an alias, and turns its numeric
 * result into floats or integers for game rules. The third column is parsed into a Formula by
 * FormulaConverter. Every Evaluate overload forwards to that Formula; the integer variants differ
 * only in how they round. Default is a fixed fallback whose expression is the constant 1.
 */
using FileHelpers;
using Fenratro.Data.Converter;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace Fenratro.Data
{
    public class GameFormula : Item
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(10)]
        private string remark;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(20)]
        private string alias;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldConverter(typeof(FormulaConverter)), FieldOrder(30)]
        private Formula formula;

        public static GameFormula Default => defaultFormula;

        [FieldOrder(10)]
        public string Remark
        {
            get => remark;
            set
            {
                // Ordinal comparison skips both the assignment and the change event when the text
                // is identical, so listeners hear only of real edits.
                if (String.Equals(remark, value, StringComparison.Ordinal))
                    return;
                remark = value;
                OnPropertyChanged(nameof(Remark));
            }
        }

        [FieldOrder(20)]
        public string Alias
        {
            get => alias;
            set
            {
                if (String.Equals(alias, value, StringComparison.Ordinal))
                    return;
                alias = value;
                OnPropertyChanged(nameof(Alias));
            }
        }

        [FieldConverter(typeof(FormulaConverter))]
        [FieldOrder(30)]
        public Formula Formula
        {
            get => formula;
            set
            {
                // This compares references, so a new Formula with the same expression still counts
                // as a change and raises the event.
                if (ReferenceEquals(formula, value))
                    return;
                formula = value;
                OnPropertyChanged(nameof(Formula));
            }
        }

        /// <summary>
        /// Built once when the type loads. Evaluating it always yields 1, whatever variables are
        /// passed.
        /// </summary>
        private static GameFormula defaultFormula = new GameFormula
        {
            Id = "ERROR",
            Alias = "錯誤",
            Formula = new Formula("1")
        };

        public int EvaluateToInt()
        {
            // Rounds toward negative infinity, so 2.7 gives 2 and -2.3 gives -3.
            return Mathf.FloorToInt(Evaluate());
        }

        public float Evaluate()
        {
            return Formula.Evaluate();
        }

        public int EvaluateToInt(Dictionary<string, int> dict)
        {
            return Mathf.FloorToInt(Evaluate(dict));
        }

        public float Evaluate(Dictionary<string, int> dict)
        {
            return Formula.Evaluate(dict);
        }

        /// <summary>
        /// Tuple form: EvaluateToInt(("lv", 3)) sets lv to 3 before evaluating. With no tuples it
        /// falls through to Formula's shared-script path.
        /// </summary>
        public int EvaluateToInt(params (string key, int value)[] args)
        {
            return Mathf.FloorToInt(Evaluate(args));
        }

        public float Evaluate(params (string key, int value)[] args)
        {
            return Formula.Evaluate(args);
        }

        /// <summary>
        /// Same as EvaluateToInt(dict) but rounds up, so 2.1 gives 3 where EvaluateToInt gives 2.
        /// </summary>
        public int RoundUP(Dictionary<string, int> dict)
        {
            return Mathf.CeilToInt(Evaluate(dict));
        }
    }
}
