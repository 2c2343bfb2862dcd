/*
 * Declares a class with no members, so it carries no data.
 */
using System.ComponentModel.DataAnnotations;


namespace SOLSANEX.SharedModels
{
    public class SystemStatusDetailsModel
    {

    }
}
