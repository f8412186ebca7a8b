using QuataTro.Util;
using Xunit;

public class SimpleGeneticAlgorithmTests
{
	/// <summary>A GA as in the class's doc comment: the fitness is the count of set bits.</summary>
	class BitCountGA : SimpleGeneticAlgorithm
	{
		public BitCountGA()
		{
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
	}

	[Fact]
	public void GenerationsReachTheMaximumFitness()
	{
		var ga = new BitCountGA();
		ga.GenerateInitialPopulation();
		for (int i = 0; i < 500 && ga.Max < 32; ++i)
			ga.ProduceOneGeneration();
		Assert.Equal(32f, ga.Max);
		Assert.True(ga.Mean <= ga.Max);
	}
}
