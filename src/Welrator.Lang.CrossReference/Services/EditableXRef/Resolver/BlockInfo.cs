/*
 * Holds the result of a block-reference scan and rebuilds a block address from it. GetAddress
 * writes "%", then the block type name if the type is known, otherwise a one-letter section code,
 * then the number. For example, Type FB with Number "1" gives "%FB1", and Section Function with
 * Type Unknown and an empty Number gives "%F".
 */
using System;
using System.Text;
using Siemens.Welrator.Lang.API.TypeSystem;

namespace Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.Resolver
{
	/// <summary>
	/// Stores information about the parsed reference.
	/// If the information is not valid the class contains
	/// exactly the given input.
	/// </summary>
	internal class BlockInfo
	{
		#region Properties

		public bool IsValid
		{
			get; 
			private set;
		}

		public BlockSection Section
		{
			get;
			private set;
		}

		public BlockClass Type
		{
			get;
			private set;
		}

		public string Number
		{
			get;
			private set;
		}
		#endregion


		#region Constructor

		public BlockInfo(bool isValid, BlockSection section, BlockClass type, string number)
		{
			this.IsValid = isValid;
			this.Section = section;
			this.Type = type;
			this.Number = number;
		}
		#endregion


		public string GetAddress()
		{
			// The capacity is only a starting size, and the builder grows for longer numbers.
			StringBuilder builder = new StringBuilder("%", 8); //8 chars should be sufficient
			
			if (this.Type != BlockClass.Unknown)
			{
				builder.Append(BlockTypeToString(this.Type));
			}
			else
			{
				builder.Append(BlockSectionToString(this.Section));
			}

			builder.Append(this.Number);
			
			return builder.ToString();
		}

		#region Helper Methods
		static string BlockSectionToString(BlockSection section)
		{
			switch (section)
			{
				case BlockSection.Organization:
					return "O";
				case BlockSection.Function:
					return "F";
				case BlockSection.Data:
					return "D";
				default:
					// Section None contributes nothing, so an info with no type and no section
					// yields "%" followed only by the number.
					return string.Empty;
			}
		}

		static string BlockTypeToString(BlockClass type)
		{
			// The enum member name is used as it is, so renaming a BlockClass member changes the
			// addresses produced.
			return type.ToString();
		}
		#endregion
	}
}
