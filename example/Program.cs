/*
 * Adds each command-line argument to an address bag, then prints the bag's combined address text.
 */
using System;
using EvbeVel;

namespace Example
{
	public class Program
	{
		public static void Main(string[] args)
		{
			SYNEVELAddressBag bag = new SYNEVELAddressBag();
			foreach (string address in args)
			{
				bag.CCMAdd(address);
			}
			Console.WriteLine(bag.CCMToString());
		}
	}
}
