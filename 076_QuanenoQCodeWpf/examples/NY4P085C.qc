[Option]
ICBody = NY4P085C
Client = Quaneno
