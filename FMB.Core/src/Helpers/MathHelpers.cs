namespace FMB.Core.Helpers;

public static class MathHelpers
{
    /// <summary>
    /// Least-squares fit of the cubic y = a0 + a1*x + a2*x^2 + a3*x^3 that turns each measured value
    /// (x) into its reference value (y). Needs at least four points with distinct measured values;
    /// otherwise it returns false and all coefficients are 0.
    /// </summary>
    public static bool CalculatePolynomial(double[] referenceValues, double[] measuredValues,
        out double a0, out double a1, out double a2, out double a3)
    {
        a0 = a1 = a2 = a3 = 0;
        const int size = 4;
        if (referenceValues.Length != measuredValues.Length || referenceValues.Length < size)
        {
            return false;
        }

        // Normal equations: matrix[i][j] = sum(x^(i+j)), right side = sum(y * x^i).
        var matrix = new double[size, size + 1];
        for (var point = 0; point < measuredValues.Length; point++)
        {
            for (var row = 0; row < size; row++)
            {
                for (var column = 0; column < size; column++)
                {
                    matrix[row, column] += Math.Pow(measuredValues[point], row + column);
                }

                matrix[row, size] += referenceValues[point] * Math.Pow(measuredValues[point], row);
            }
        }

        // Gaussian elimination with partial pivoting.
        for (var pivot = 0; pivot < size; pivot++)
        {
            var best = pivot;
            for (var row = pivot + 1; row < size; row++)
            {
                if (Math.Abs(matrix[row, pivot]) > Math.Abs(matrix[best, pivot]))
                {
                    best = row;
                }
            }

            if (Math.Abs(matrix[best, pivot]) < 1e-12)
            {
                return false;
            }

            for (var column = 0; column <= size; column++)
            {
                (matrix[pivot, column], matrix[best, column]) = (matrix[best, column], matrix[pivot, column]);
            }

            for (var row = 0; row < size; row++)
            {
                if (row == pivot)
                {
                    continue;
                }

                var factor = matrix[row, pivot] / matrix[pivot, pivot];
                for (var column = pivot; column <= size; column++)
                {
                    matrix[row, column] -= factor * matrix[pivot, column];
                }
            }
        }

        a0 = matrix[0, size] / matrix[0, 0];
        a1 = matrix[1, size] / matrix[1, 1];
        a2 = matrix[2, size] / matrix[2, 2];
        a3 = matrix[3, size] / matrix[3, 3];
        return true;
    }
}
