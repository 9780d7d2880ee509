/*
 * Groups branch view models under a Name, copying the given list's items at construction.
 */
using System.Collections.Generic;

namespace App2_2019.ViewModels
{
    public class BranchViewModelGroup : List<BranchViewModel>
    {
        public string Name { get; private set; }

        public BranchViewModelGroup(string name, List<BranchViewModel> branches) : base(branches) => Name = name;
    }
}
