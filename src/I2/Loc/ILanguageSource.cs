/*
 * Contract for any holder that exposes a readable and writable LanguageSourceData.
 */
using UnityEngine;

namespace I2.Loc
{
	public interface ILanguageSource
	{	
		LanguageSourceData SourceData { get; set; }
	}
}
