/*
 * Immutable plate recognition result holding the number text, the stencil and an estimate, with a
 * shared Undefined instance for when no number was read.
 */
#region Usings

using Dalledor;
using Dalledor.Verify;

#endregion

namespace Recar2.Algorithms
{
    public class Plate
    {
        #region Fields

        readonly string _number;

        #endregion

        #region Interface

        /// <summary>
        /// A null, empty or whitespace number is shown as "-", so callers never get a blank string.
        /// </summary>
        public string Number => IsUndefined ? "-" : _number;

        public PlateStencil Stencil { get; }

        public double Estimate { get; }

        public bool IsUndefined => string.IsNullOrWhiteSpace(_number);

        #endregion

        #region Construction and destruction

        public Plate(string number, PlateStencil stencil, double estimate)
        {
            Argument.IsNotNull(stencil, nameof(stencil));
            // The estimate is checked against the range 0 to 1; the stencil must not be null,
            // while the number may be.
            Argument.IsInRange(0, estimate, 1, nameof(estimate));

            _number = number;
            Stencil = stencil;
            Estimate = estimate;
        }

        #endregion

        public override string ToString() => $"{Number} {Stencil} {Estimate:0.00}";

        public static readonly Plate Undefined = new Plate(null, PlateStencil.Undefined, 0);
    }
}
