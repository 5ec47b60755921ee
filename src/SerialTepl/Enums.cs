namespace SerialTepl
{
    /// <summary>
    /// Чётность последовательного порта. Числа те же, что у System.IO.Ports.Parity:
    /// они хранятся в БД и приводятся из неё через (EParity)int.
    /// </summary>
    public enum EParity
    {
        /// <summary>Нет</summary>
        None = 0,
        /// <summary>Нечёт</summary>
        One = 1,
        /// <summary>Чёт</summary>
        Two = 2,
        /// <summary>Метка</summary>
        Three = 3,
        /// <summary>Пробел</summary>
        Four = 4,
        /// <summary>Чёт (even): другое имя Two, по нему УСПД получает признак чётности</summary>
        Evan = Two,
    }

    /// <summary>
    /// Режим работы порта радиоканала (хранится в БД числом)
    /// </summary>
    public enum enRadioLinkMode
    {
        Repeater,
        RepeaterBuilder,
        Client,
    }
}
