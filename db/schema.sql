-- The tables that src/PrePAValidation.cs and src/PostPAValidation.cs read and write.
-- Every column is text (dates yyyyMMdd, times HHmm); the primary key holds the record's key fields.

CREATE TABLE IF NOT EXISTS SMESSAGE (
    `MessageID` VARCHAR(40) NOT NULL DEFAULT '',
    `LangId` VARCHAR(40) NOT NULL DEFAULT '',
    `MessageType` VARCHAR(40) NOT NULL DEFAULT '',
    `MessageText` VARCHAR(255) NOT NULL DEFAULT '',
    PRIMARY KEY (MessageID, LangId)
);

CREATE TABLE IF NOT EXISTS PCMEPGENPARAM (
    `Parameter` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    `Value1` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (Parameter, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PCMEPMDCON (
    `TableName` VARCHAR(40) NOT NULL DEFAULT '',
    `AppCat` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (TableName, AppCat)
);

CREATE TABLE IF NOT EXISTS PCMMDCONF (
    `TableName` VARCHAR(40) NOT NULL DEFAULT '',
    `Payroll` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (TableName)
);

CREATE TABLE IF NOT EXISTS PCMEPEMPOFF (
    `EmployeeOffice` VARCHAR(40) NOT NULL DEFAULT '',
    `TaxOffice` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeOffice)
);

CREATE TABLE IF NOT EXISTS PCMEPEMPSTAT (
    `EmployeeStatus` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeStatus)
);

CREATE TABLE IF NOT EXISTS PCMEPMOVTYP (
    `MovementType` VARCHAR(40) NOT NULL DEFAULT '',
    `MovementTypeDescription` VARCHAR(255) NOT NULL DEFAULT '',
    `IsMutation` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (MovementType)
);

CREATE TABLE IF NOT EXISTS PHRPYPGCTRL (
    `PayrollGroup` VARCHAR(40) NOT NULL DEFAULT '',
    `PayrollPeriode` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (PayrollGroup)
);

CREATE TABLE IF NOT EXISTS PHRPA0001 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `FullName` VARCHAR(255) NOT NULL DEFAULT '',
    `IDCard` VARCHAR(40) NOT NULL DEFAULT '',
    `BirthDate` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID)
);

CREATE TABLE IF NOT EXISTS PHRPA0002 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    `MovementType` VARCHAR(40) NOT NULL DEFAULT '',
    `MovementReason` VARCHAR(40) NOT NULL DEFAULT '',
    `EmployeeStatus` VARCHAR(40) NOT NULL DEFAULT '',
    `EmployeeType` VARCHAR(40) NOT NULL DEFAULT '',
    `EmployeeSubType` VARCHAR(40) NOT NULL DEFAULT '',
    `PayrollGroup` VARCHAR(40) NOT NULL DEFAULT '',
    `EmployeeOffice` VARCHAR(40) NOT NULL DEFAULT '',
    `TaxOffice` VARCHAR(40) NOT NULL DEFAULT '',
    `Position` VARCHAR(40) NOT NULL DEFAULT '',
    `Job` VARCHAR(40) NOT NULL DEFAULT '',
    `CostCenter` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHRPA0003 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    `PayrollIndustry` VARCHAR(40) NOT NULL DEFAULT '',
    `PayrollArea` VARCHAR(40) NOT NULL DEFAULT '',
    `PayrollClass` VARCHAR(40) NOT NULL DEFAULT '',
    `PayrollGrade` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHRPA0004 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `WageType` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    `Number` VARCHAR(40) NOT NULL DEFAULT '',
    `Amount` VARCHAR(40) NOT NULL DEFAULT '',
    `Flag` VARCHAR(40) NOT NULL DEFAULT '',
    `Currency` VARCHAR(40) NOT NULL DEFAULT '',
    `CreateBy` VARCHAR(40) NOT NULL DEFAULT '',
    `CreateDate` VARCHAR(40) NOT NULL DEFAULT '',
    `ChangeBy` VARCHAR(40) NOT NULL DEFAULT '',
    `ChangeDate` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID, WageType, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHRPA0005 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `WageType` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    `Number` VARCHAR(40) NOT NULL DEFAULT '',
    `Amount` VARCHAR(40) NOT NULL DEFAULT '',
    `Flag` VARCHAR(40) NOT NULL DEFAULT '',
    `Currency` VARCHAR(40) NOT NULL DEFAULT '',
    `CreateBy` VARCHAR(40) NOT NULL DEFAULT '',
    `CreateDate` VARCHAR(40) NOT NULL DEFAULT '',
    `ChangeBy` VARCHAR(40) NOT NULL DEFAULT '',
    `ChangeDate` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID, WageType, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHRPA0007 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `Name` VARCHAR(255) NOT NULL DEFAULT '',
    `BirthDate` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID, Name)
);

CREATE TABLE IF NOT EXISTS PHRPA0015 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `PaymentUpTo` VARCHAR(40) NOT NULL DEFAULT '',
    `RetroDate` VARCHAR(40) NOT NULL DEFAULT '',
    `CorrectStatus` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID)
);

CREATE TABLE IF NOT EXISTS PHRPA0016 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    `StartTime` VARCHAR(40) NOT NULL DEFAULT '',
    `EndTime` VARCHAR(40) NOT NULL DEFAULT '',
    `Duration` VARCHAR(40) NOT NULL DEFAULT '',
    `DayBeforeFlag` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHRPA0017 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `AbsenceQuotaType` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDeduction` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDeduction` VARCHAR(40) NOT NULL DEFAULT '',
    `OriginalQuota` VARCHAR(40) NOT NULL DEFAULT '',
    `RemainQuota` VARCHAR(40) NOT NULL DEFAULT '',
    `ChangeBy` VARCHAR(40) NOT NULL DEFAULT '',
    `ChangeDate` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID, AbsenceQuotaType, StartDeduction, EndDeduction)
);

CREATE TABLE IF NOT EXISTS PHRPA0018 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `AbsenceType` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    `LeaveQuota` VARCHAR(40) NOT NULL DEFAULT '',
    `RemainingQuota` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID, AbsenceType, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHRPA0019 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    `StartTime` VARCHAR(40) NOT NULL DEFAULT '',
    `EndTime` VARCHAR(40) NOT NULL DEFAULT '',
    `DayBeforeFlag` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHRPA0025 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    `WorkScheduleType` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHRPA0032 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `LoanType` VARCHAR(40) NOT NULL DEFAULT '',
    `Sequence` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID, LoanType, Sequence, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHRPA0033 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `LoanType` VARCHAR(40) NOT NULL DEFAULT '',
    `LoanSequence` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID, LoanType, LoanSequence, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHRPA0034 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `LoanType` VARCHAR(40) NOT NULL DEFAULT '',
    `LoanSequence` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID, LoanType, LoanSequence, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHRPA0035 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `LoanType` VARCHAR(40) NOT NULL DEFAULT '',
    `LoanSequence` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID, LoanType, LoanSequence, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHRPA0052 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `TaskType` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    `DateOfTask` VARCHAR(40) NOT NULL DEFAULT '',
    `TaskStatus` VARCHAR(40) NOT NULL DEFAULT '',
    `Notes` VARCHAR(255) NOT NULL DEFAULT '',
    `PIC1` VARCHAR(40) NOT NULL DEFAULT '',
    `PIC2` VARCHAR(40) NOT NULL DEFAULT '',
    `PIC3` VARCHAR(40) NOT NULL DEFAULT '',
    `PIC4` VARCHAR(40) NOT NULL DEFAULT '',
    `CreateBy` VARCHAR(40) NOT NULL DEFAULT '',
    `CreateDate` VARCHAR(40) NOT NULL DEFAULT '',
    `ChangeBy` VARCHAR(40) NOT NULL DEFAULT '',
    `ChangeDate` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID, TaskType, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHRPAAUTOFREM (
    `MovementType` VARCHAR(40) NOT NULL DEFAULT '',
    `MovementReason` VARCHAR(40) NOT NULL DEFAULT '',
    `EmployeeStatus` VARCHAR(40) NOT NULL DEFAULT '',
    `EmployeeType` VARCHAR(40) NOT NULL DEFAULT '',
    `EmployeeSubType` VARCHAR(40) NOT NULL DEFAULT '',
    `Job` VARCHAR(40) NOT NULL DEFAULT '',
    `PayrollType` VARCHAR(40) NOT NULL DEFAULT '',
    `PayrollArea` VARCHAR(40) NOT NULL DEFAULT '',
    `PayrollClass` VARCHAR(40) NOT NULL DEFAULT '',
    `PayrollGradeMin` VARCHAR(40) NOT NULL DEFAULT '',
    `PayrollGradeMax` VARCHAR(40) NOT NULL DEFAULT '',
    `TaskType` VARCHAR(40) NOT NULL DEFAULT '',
    `StartReminder` VARCHAR(40) NOT NULL DEFAULT '',
    `EndReminder` VARCHAR(40) NOT NULL DEFAULT '',
    `DateOfTask` VARCHAR(40) NOT NULL DEFAULT '',
    `TaskStatus` VARCHAR(40) NOT NULL DEFAULT '',
    `Notes` VARCHAR(255) NOT NULL DEFAULT '',
    `PIC1` VARCHAR(40) NOT NULL DEFAULT '',
    `PIC2` VARCHAR(40) NOT NULL DEFAULT '',
    `PIC3` VARCHAR(40) NOT NULL DEFAULT '',
    `PIC4` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (MovementType, MovementReason, EmployeeStatus, EmployeeType, EmployeeSubType, Job, PayrollType, PayrollArea, PayrollClass, PayrollGradeMin, PayrollGradeMax, TaskType)
);

CREATE TABLE IF NOT EXISTS PHRPAAUTOWAGE (
    `MovementType` VARCHAR(40) NOT NULL DEFAULT '',
    `MovementReason` VARCHAR(40) NOT NULL DEFAULT '',
    `EmployeeStatus` VARCHAR(40) NOT NULL DEFAULT '',
    `EmployeeType` VARCHAR(40) NOT NULL DEFAULT '',
    `EmployeeSubType` VARCHAR(40) NOT NULL DEFAULT '',
    `PayrollType` VARCHAR(40) NOT NULL DEFAULT '',
    `PayrollArea` VARCHAR(40) NOT NULL DEFAULT '',
    `PayrollClass` VARCHAR(40) NOT NULL DEFAULT '',
    `PayrollGradeMin` VARCHAR(40) NOT NULL DEFAULT '',
    `PayrollGradeMax` VARCHAR(40) NOT NULL DEFAULT '',
    `MDType` VARCHAR(40) NOT NULL DEFAULT '',
    `WageTypeGenerated` VARCHAR(40) NOT NULL DEFAULT '',
    `Number` VARCHAR(40) NOT NULL DEFAULT '',
    `Amount` VARCHAR(40) NOT NULL DEFAULT '',
    `Flag` VARCHAR(40) NOT NULL DEFAULT '',
    `Currency` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (MovementType, MovementReason, EmployeeStatus, EmployeeType, EmployeeSubType, PayrollType, PayrollArea, PayrollClass, PayrollGradeMin, PayrollGradeMax, MDType, WageTypeGenerated)
);

CREATE TABLE IF NOT EXISTS PHRERECUSER (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID)
);

CREATE TABLE IF NOT EXISTS PHRRC0002 (
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    `Job` VARCHAR(40) NOT NULL DEFAULT '',
    `ApplicantStatus` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (EmployeeID, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHROM0001 (
    `ObjectID` VARCHAR(40) NOT NULL DEFAULT '',
    `ObjectClass` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (ObjectID, ObjectClass, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHROM0002 (
    `ObjectID` VARCHAR(40) NOT NULL DEFAULT '',
    `ObjectClass` VARCHAR(40) NOT NULL DEFAULT '',
    `RelationshipDirectory` VARCHAR(40) NOT NULL DEFAULT '',
    `RelationshipClass` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    `RelationshipObject` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (ObjectID, ObjectClass, RelationshipDirectory, RelationshipClass, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHROM0006 (
    `ObjectID` VARCHAR(40) NOT NULL DEFAULT '',
    `ObjectClass` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    `CostCenter` VARCHAR(40) NOT NULL DEFAULT '',
    `EmployeeType` VARCHAR(40) NOT NULL DEFAULT '',
    `EmployeeSubType` VARCHAR(40) NOT NULL DEFAULT '',
    `Job` VARCHAR(40) NOT NULL DEFAULT '',
    `VacancyStatus` VARCHAR(40) NOT NULL DEFAULT '',
    `RecPublish` VARCHAR(40) NOT NULL DEFAULT '',
    `MaxSalary` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (ObjectID, ObjectClass, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHRTMABSTYP (
    `AbsenceType` VARCHAR(40) NOT NULL DEFAULT '',
    `StartDate` VARCHAR(40) NOT NULL DEFAULT '',
    `EndDate` VARCHAR(40) NOT NULL DEFAULT '',
    `QuotaDeduction` VARCHAR(40) NOT NULL DEFAULT '',
    `LeaveQuota` VARCHAR(40) NOT NULL DEFAULT '',
    `AbsenceQuotaType` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (AbsenceType, StartDate, EndDate)
);

CREATE TABLE IF NOT EXISTS PHRTMDAYTYP (
    `DayType` VARCHAR(40) NOT NULL DEFAULT '',
    `Flag` VARCHAR(40) NOT NULL DEFAULT '',
    `StartTime` VARCHAR(40) NOT NULL DEFAULT '',
    `EndTime` VARCHAR(40) NOT NULL DEFAULT '',
    `StartBreak` VARCHAR(40) NOT NULL DEFAULT '',
    `EndBreak` VARCHAR(40) NOT NULL DEFAULT '',
    `DailyWorkHour` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (DayType)
);

CREATE TABLE IF NOT EXISTS PHRTMTIMECOL (
    `TimeEvent` VARCHAR(40) NOT NULL DEFAULT '',
    `ReferenceCheck` VARCHAR(40) NOT NULL DEFAULT '',
    `MessageType` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (TimeEvent, ReferenceCheck)
);

CREATE TABLE IF NOT EXISTS PHRTMWSCAL (
    `WorkScheduleType` VARCHAR(40) NOT NULL DEFAULT '',
    `Country` VARCHAR(40) NOT NULL DEFAULT '',
    `DateSpecified` VARCHAR(40) NOT NULL DEFAULT '',
    `DayType` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (WorkScheduleType, Country, DateSpecified)
);

CREATE TABLE IF NOT EXISTS SUSER (
    `UserName` VARCHAR(40) NOT NULL DEFAULT '',
    `ValidThrough` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (UserName)
);

CREATE TABLE IF NOT EXISTS SUSERGENERALDATA (
    `UserName` VARCHAR(40) NOT NULL DEFAULT '',
    `EmployeeID` VARCHAR(40) NOT NULL DEFAULT '',
    PRIMARY KEY (UserName)
);
