using System;

namespace Tizen.TV.Service.CommonSearch {
    /// <summary>
    /// Generate next random number using seed number
    /// </summary>
    class RandomNumberGenerator {
        private long seed = 5;

        public RandomNumberGenerator(long seed) {
            this.seed = seed;
        }

        /// <summary>
        /// Generate next random number using seed number
        /// </summary>
        /// <returns>Random number</returns>
        public int getNext() {
            // Linear congruential step. The result keeps bits 16-30, so it is 0..32767. Seed 5
            // first returns 54.
            seed = seed * 214013 + 2531011;
            return ((Int32)(seed >> 16)) & 0x7fff;
        }
    }
}
