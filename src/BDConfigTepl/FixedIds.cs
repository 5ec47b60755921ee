namespace BDConfigTepl {
	/// <summary>Фиксированные id для объектов бизнес-модели.</summary>
	public enum FixedIds : int {
		/// <summary>Объект не сохранён в постоянной памяти (отсутствует в хранилище).</summary>
		NotStore = 0,
		/// <summary>Новый, только что созданый объект. Объект не сохранён в постоянной памяти.</summary>
		New = -1 } }
