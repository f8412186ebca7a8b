using QuataTro.Util;
using Xunit;

public class SimpleGeneticAlgorithmTests
{
	/// <summary>A GA as in the class's doc comment: the fitness is the count of set bits.</summary>
	class BitCountGA : SimpleGeneticAlgorithm
	{
		public BitCountGA()
		{
			// Four bytes of eight bits each, so the best fitness is 32.
			m_ChromosomeSize = 4;
			m_MaxPopulation = 100;
			m_ChildrenCount = 32;
		}

		public override float FitnessFunction(int nIndividual)
		{
			int bits = 0;
			for (int i = 0; i < m_ChromosomeSize; ++i)
				for (int b = m_Population[nIndividual * m_ChromosomeSize + i]; b != 0; b >>= 1)
					bits += b & 1;
			return bits;
		}

		/// <summary>
		/// These expose the protected Progenate and Mutate to the test.
		/// </summary>
		public void Breed(int nMom, int nDad, int nJunior) { Progenate(nMom, nDad, nJunior); }
		public void MutateChild(int nChild) { Mutate(nChild); }
	}

	/// <summary>Sets the four bytes of an individual and tells whether they are all the given value.</summary>
	static bool Fill(BitCountGA ga, int nIndividual, byte value, bool set)
	{
		bool all = true;
		for (int i = 0; i < 4; ++i)
		{
			if (set) ga.Population[nIndividual * 4 + i] = value;
			all &= ga.Population[nIndividual * 4 + i] == value;
		}
		return all;
	}

	[Fact]
	public void GenerationsReachTheMaximumFitness()
	{
		var ga = new BitCountGA();
		ga.GenerateInitialPopulation();
		// Capped at 500 generations, so a run that never reaches 32 fails instead of looping.
		for (int i = 0; i < 500 && ga.Max < 32; ++i)
			ga.ProduceOneGeneration();
		Assert.Equal(32f, ga.Max);
		Assert.True(ga.Mean <= ga.Max);

		// A child is a crossover of its parents with the crossover rate (0.3 of 10000 children, so about 3000);
		// else it is one whole parent.
		ga.MutationRate = 0;
		int crossed = 0;
		for (int i = 0; i < 10000; ++i)
		{
			Fill(ga, 0, 0x00, true);
			Fill(ga, 1, 0xFF, true);
			ga.Breed(0, 1, 100);
			if (!Fill(ga, 100, 0x00, false) && !Fill(ga, 100, 0xFF, false))
				++crossed;
		}
		// A wide range, because the count is random. A child equal to one whole parent is not
		// counted, however it was made.
		Assert.InRange(crossed, 1000, 5000);

		// The child is mutated with the mutation rate (two chances of 0.1 each, so about 1900 of 10000).
		ga.MutationRate = 0.1f;
		int mutated = 0;
		for (int i = 0; i < 10000; ++i)
		{
			Fill(ga, 100, 0x00, true);
			ga.MutateChild(100);
			if (!Fill(ga, 100, 0x00, false))
				++mutated;
		}
		// 1 − 0.9² = 0.19, so about 1900 of 10000. The range allows for chance.
		Assert.InRange(mutated, 1000, 3000);
	}
}
