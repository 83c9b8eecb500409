using System;

namespace FullScreenShaders.Structure
{
    /// <summary>
    /// Provides a bicubic kernel implementation using MVS.
    /// </summary>
    static class BicubicKernel
    {
        /// <summary>
        /// Gets the weights.
        /// </summary>
        /// <param name="downscaleFactor">The downscale factor.</param>
        public static float[] GetWeights(int downscaleFactor)
        {
            return GetWeights(downscaleFactor, -0.5);
        }

        /// <summary>
        /// Gets the weights.
        /// </summary>
        /// <param name="downscaleFactor">The downscale factor.</param>
        public static float[] GetWeights(int downscaleFactor, double a)
        {
            var weights = new float[downscaleFactor];
            for (var i = 0; i < weights.Length; i++)
            {
                // Sample distances are odd multiples of 1/factor; for factor 2 they are 0.5 and
                // 1.5.
                double x = Math.Abs(1.0 / downscaleFactor + (double)i / downscaleFactor * 2);
                double weight;
                // Keys cubic: one polynomial for 0 < x <= 1, another up to 2, zero beyond.
                if (x > 0.0f && x <= 1.0f)
                    weight = (a + 2) * Math.Pow(x, 3.0f) - (a + 3) * Math.Pow(x, 2.0f) + 1;
                else if (x <= 2.0f)
                    weight = a * Math.Pow(x, 3.0f) - 5 * a * Math.Pow(x, 2.0f) + 8 * a * x - 4 * a;
                else
                    weight = 0;
                // For factor 2 and a = -0.5 the weights are 0.5625 and -0.0625, summing to 0.5.
                weights[i] = (float)(weight / downscaleFactor * 2);
            }

            return weights;
        }
    }
}
