namespace DravaLor
{
    /// <summary>
    /// Values start at 1, so a zero OperType matches no operator; numbering is explicit, keep
    /// existing values fixed if stored.
    /// </summary>
    public enum OperType
    {
        Equals = 1,
        NotEquals = 2,
        Contains = 3, //前后都有%
        GreaterThan = 4,
        LessThan = 5,
        NotContains = 6,//not like '%fff%'
        StartContains = 7, //如:like 'notesnum%'
        EndContains = 8, //like '%fff'
        NotStartContains = 9,//not like 'abc%'
        NotEndContains = 10,//not like '%abc'
        isNull = 11,
        isNotNull = 12,
        GreaterThanAndEquals = 13,//大于等于
        LessThanAndEquals = 14//小于等于
    }



}
