using Albevo.Mobile.Domain;
using GalaSoft.MvvmLight;

namespace SolriTra.Mobile
{
	/// <summary>
	/// Person.
	/// </summary>
	public interface IPerson
	{
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		string Name { get; set; }
		/// <summary>
		/// Gets or sets the job title.
		/// </summary>
		/// <value>The job title.</value>
		string JobTitle { get; set; }
		/// <summary>
		/// Gets or sets the name of the company.
		/// </summary>
		/// <value>The name of the company.</value>
		string CompanyName { get; set; }
		/// <summary>
		/// Gets or sets the photo.
		/// </summary>
		/// <value>The photo.</value>
		string Photo { get; set; }
		/// <summary>
		/// Gets or sets the bio.
		/// </summary>
		/// <value>The bio.</value>
		string Bio { get; set; }
	}
}
