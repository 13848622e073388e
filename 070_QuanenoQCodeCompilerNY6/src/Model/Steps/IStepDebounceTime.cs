/*
 * A step that carries a settable integer debounce Time.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
    interface IStepDebounceTime {
        int Time { get; set; }
    }
}
