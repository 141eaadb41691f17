/*
 * Builds a fixed list of two operators in the constructor for an operators view to bind to; the
 * class implements no interface and has no commands.
 */
using System.Collections.Generic;
using Sytaro.Core.UI;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;


namespace Sytaro.LandeLin.ViewModels.DesignTimeModels
{
    public class D_ManageOperatorsViewModel
    {
        public D_ManageOperatorsViewModel()
        {
            Operators = new List<Operator>(){
                new Operator()
                {
                    UserName = "Bob",
                    Email = "bob@company.example"
                },
                new Operator()
                {
                    UserName = "Frank",
                    Email = "frank@company.example"
                }
                
            };
        }

        /// <summary>
        /// A List raises no change notifications, so a view sees edits to it only if the whole list
        /// is replaced through this setter.
        /// </summary>
        public List<Operator> Operators { get; set; }
    }
}
