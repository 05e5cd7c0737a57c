// Stand-in of the suite's portal (Welririx.Resources): the employee component (stand-in table EMPLOYEE).
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Resources
{
	public interface IEmployeeBase
	{
		string EmployeeID { get; set; }
	}

	public interface IEmployee : IEmployeeBase, IComponent
	{
		string Name { get; set; }
	}

	/// <summary>An employee, keyed by the text EmployeeID. Clear() blanks the reference.</summary>
	[Table("EMPLOYEE")]
	public class Employee : Component, IEmployee
	{
		[Column("EMPLOYEEID", PrimaryKey = true)] public string EmployeeID { get; set; }
		[Column("NAME")] public string Name { get; set; }
	}
}
