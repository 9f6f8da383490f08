/*
 * Outcomes of a pod check; NotChecked is 0, the default value.
 */
namespace cylaRia.Device.Pods
{
public enum PodState
{
	NotChecked	=0,										
	NoPod		=1,
 	NoChange	=2,
 	NewPodFound=3
}
 
	

}
