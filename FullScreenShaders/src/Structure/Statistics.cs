using System;
using System.Collections.Generic;
using System.Linq;

namespace FullScreenShaders.Structure
{
    static class Statistics
    {
        //Computes the variance for the entire population.
        public static double Variance(this IEnumerable<double> x)
        {
            // An empty sequence makes Average throw InvalidOperationException.
            var xBar = x.Average();
            var size = x.Count();
            // Divides by n, not n - 1, giving population variance.
            return x.Sum(xi => Math.Pow(xi - xBar, 2)) / size;
        }

        //Computes the standard deviation for the entire population.
        public static double StandardDeviation(this IEnumerable<double> x)
        {
            return Math.Sqrt(x.Variance());
        }

        //Computes the covariance for the entire population.
        public static double Covariance(this IEnumerable<double> x, IEnumerable<double> y)
        {
            var xBar = x.Average();
            var yBar = y.Average();
            // Only x's count is used; y must hold at least as many items or ElementAt throws.
            var size = x.Count();

            var covariance = 0.0;
            for (var i = 0; i < size; i++)
            {
                // ElementAt can re-enumerate lazy sequences, making the loop quadratic.
                covariance += (x.ElementAt(i) - xBar) * (y.ElementAt(i) - yBar);
            }
            return covariance / size;
        }

        //Computes the correlation coefficient for the entire population.
        public static double Correlation(this IEnumerable<double> x, IEnumerable<double> y)
        {
            var covariance = Covariance(x, y);
            var xStandardDeviation = x.StandardDeviation();
            var yStandardDeviation = y.StandardDeviation();
            // A constant input has zero deviation, giving NaN or infinity.
            return covariance / (xStandardDeviation * yStandardDeviation);
        }
    }
}
